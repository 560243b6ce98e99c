namespace Core
{
    /// <summary>
    /// The helpers the network events reach through <c>using Utils = Core.Utils;</c>; they forward to the
    /// global <see cref="global::Utils"/>.
    /// </summary>
    public static class Utils
    {
        /// <summary>Parses an enum member by name; an empty or unknown string gives the fallback.</summary>
        public static T ParseEnum<T>(string value, T defaultValue) where T : struct
        {
            return global::Utils.ParseEnum(value, defaultValue);
        }
    }
}
