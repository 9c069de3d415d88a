/*
 * Changes the logged-in user's password. The request carries a hash built from the upper-cased
 * global token, the stored global password and a millisecond timestamp reference. On success the
 * new password replaces SSGlobal.Password.
 */
using System;
using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSubmitChangePassword : SSWebServiceModuleLogon
    {
        protected override string Function { get { return "ChangePassword"; } }
        public string Message = "";
        public string NewPassword = "";

        public SSWebServiceSubmitChangePassword(string CurrentPassword, string NewPassword)
        {
            this.NewPassword = NewPassword;
            NameValueCollection Params = new NameValueCollection();
            Params.Add("OldPassword", CurrentPassword);
            Params.Add("NewPassword", NewPassword);

            String Reference1 = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            SSHash ObjHash1 = new SSHash();

            string hash1;            
                        
                // The hash uses SSGlobal.Password as it stands at construction, which is still the
                // old password.
                hash1 = ObjHash1.GetHash((SSGlobal.Token.ToUpper() + SSGlobal.Password + Reference1));

                Params.Add("Token", SSGlobal.Token);
                Params.Add("Reference", Reference1);
                Params.Add("Hash", hash1);

            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            if (!Successful) return;

            var jobj = xml.JSONResult;
            Message = jobj["Message"].ToString();
            // The global password is updated only here, after success, so a failed change leaves
            // SSGlobal.Password, and any hash built from it, on the old value.
            SSGlobal.Password = NewPassword;
        }
    }
}
