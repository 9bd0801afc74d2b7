/*
 * Pairs a language code, which selects the resource dictionary file to load, with the display name
 * shown in the language list.
 */
namespace ClassPlat.Models
{
    public class LanguageModel
    {
        private string langValue;

        public string LanguageValue
        {
            get { return langValue; }
            set { langValue = value; }
        }
        private string langName;

        public string LanguageName
        {
            get { return langName; }
            set { langName = value; }
        }

    }
}
