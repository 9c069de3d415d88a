/*
 * Tags a Text string, empty by default, with a language and property.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSLanguageText
    {
        public LanguageType Language;
        public LanguageText Property; 
        public string Text = "";

        public SSLanguageText()
        {

        }
    }
}
