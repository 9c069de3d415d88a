namespace Lanvitec.VMS.Mobile
{
    /// <summary>
    /// The application-wide language texts, for the places that have no page of their own to
    /// read them from.
    /// </summary>
    public class LanguageController : SSLanguageController
    {
        public static LanguageController Instance { get; } = new LanguageController();

        /// <summary>
        /// "zh" selects Chinese; any other code selects English.
        /// </summary>
        public void LoadNewLanguage(string StrLanguage)
        {
            SelectedLanguage = StrLanguage.StartsWith("zh") ? LanguageType.Chinese : LanguageType.English;
        }
    }
}
