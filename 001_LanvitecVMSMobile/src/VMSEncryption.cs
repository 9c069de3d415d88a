using Lanvitec.Security.Encryption.AES;

namespace Lanvitec.VMS.Mobile.Helper
{
    /// <summary>
    /// Keeps a text on the phone in a form that only the same key can read back.
    /// </summary>
    public class VMSEncryption
    {
        private SSAES m_AES = new SSAES();

        public string Encrypt(string StrPlain, string StrKey)
        {
            return m_AES.Encrypt(StrPlain, StrKey, "");
        }

        public string Decrypt(string StrCipher, string StrKey)
        {
            return m_AES.Decrypt(StrCipher, StrKey, "");
        }
    }
}
