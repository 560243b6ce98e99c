// Stand-in for SmartLocalization.SmartCultureInfo: one language the game is localised into.
namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
        public string nativeName;
        public bool isRightToLeft;

        public SmartCultureInfo() { }

        public SmartCultureInfo(string languageCode, string englishName, string nativeName, bool isRightToLeft = false)
        {
            this.languageCode = languageCode;
            this.englishName = englishName;
            this.nativeName = nativeName;
            this.isRightToLeft = isRightToLeft;
        }

        public override string ToString() => $"{languageCode} ({englishName})";
    }
}
