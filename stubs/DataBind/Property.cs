// Stand-in for Slash.Unity.DataBind.Core.Data.Property / Property<T>: a value that raises ValueChanged when it gets a new value.
using System.Collections.Generic;

namespace Slash.Unity.DataBind.Core.Data
{
    public delegate void ValueChangedDelegate(object newValue);

    public abstract class Property
    {
        public event ValueChangedDelegate ValueChanged;
        protected void OnValueChanged(object newValue) => ValueChanged?.Invoke(newValue);
    }

    public class Property<T> : Property
    {
        T value;

        public Property() { }
        public Property(T value) { this.value = value; }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                OnValueChanged(value);
            }
        }
    }
}
