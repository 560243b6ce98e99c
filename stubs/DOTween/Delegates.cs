// Stand-in for DG.Tweening's delegates (TweenCallback) and DG.Tweening.Core's DOGetter/DOSetter.
namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Core.Surrogates
{
    // src/ only imports this namespace; a type keeps the namespace visible to it.
    internal static class SurrogatesNamespace { }
}
