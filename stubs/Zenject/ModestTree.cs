// Stand-in for ModestTree.TypeValuePair and the ModestTree Type.GetDefaultValue() extension that src/Zenject calls.
using System;

namespace ModestTree
{
    public class TypeValuePair
    {
        public readonly Type Type;
        public readonly object Value;

        public TypeValuePair(Type type, object value)
        {
            Type = type;
            Value = value;
        }
    }

    public static class TypeExtensions
    {
        /// <summary>default(T) for the type: a zeroed value type, otherwise null.</summary>
        public static object GetDefaultValue(this Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;
    }
}
