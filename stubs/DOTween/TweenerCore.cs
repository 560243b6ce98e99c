// Stand-in for DG.Tweening.Core.TweenerCore<T1,T2,TPlugOptions> (a getter/setter tween) and the plug-in option structs.
using System;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;

        readonly Func<T1, T2> toPlug;
        readonly Func<T2, T2, float, float, T1> value;
        internal Func<T2, T2> endFromStart;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> toPlug, Func<T2, T2, float, float, T1> value)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = Math.Max(0f, duration);
            this.toPlug = toPlug;
            this.value = value;
        }

        internal override void Startup()
        {
            startValue = toPlug(getter());
            if (endFromStart != null) endValue = endFromStart(startValue);
        }

        internal override void Apply(float eased, float raw) => setter(value(startValue, endValue, eased, raw));
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
    /// <summary>
    /// No tween in this stub reads these option fields (snapping, alphaOnly), unlike DOTween's
    /// plug-ins, which apply them to each value.
    /// </summary>
    public struct FloatOptions { public bool snapping; }
    public struct VectorOptions { public bool snapping; }
    public struct ColorOptions { public bool alphaOnly; }
}
