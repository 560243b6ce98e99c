namespace TypeExtensions
{
    /// <summary>
    /// String checks in extension form for the files that import TypeExtensions (the name dialog).
    /// Localize() is not here: the global StringExtensions provides it, and a second one would be ambiguous.
    /// </summary>
    public static class StringTypeExtensions
    {
        /// <summary>The name rule of <see cref="global::Utils.ValidationsName"/>.</summary>
        public static bool ValidationsName(this string name, int minLength, int maxLength)
        {
            return global::Utils.ValidationsName(name, minLength, maxLength);
        }

        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
