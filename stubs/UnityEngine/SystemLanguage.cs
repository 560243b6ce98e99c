// Stand-in for UnityEngine.SystemLanguage: the languages src/ names.
namespace UnityEngine
{
    public enum SystemLanguage { English = 10, Russian = 30, Unknown = 42 }
}
