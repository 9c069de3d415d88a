/*
 * Submits a new dealer registration built from an SSObjectRegistration. The parameters are the
 * name, number, introducer, five document images as strings, and an OTP ID and code. On success
 * only the reply's "Message" is kept.
 */
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceRegisterDealer : SSWebServiceModuleLogon
    {
        /// <summary>
        /// Holds the registration passed in; the constructor reads every parameter from this field.
        /// </summary>
        SSObjectRegistration m_ObjRegistration;
        protected override string Function { get { return "RegisterDealer"; } }
        /// <summary>
        /// Null until a successful reply sets it, because it has no initializer and a failure
        /// leaves it alone.
        /// </summary>
        public string Message { get; set; }

        public SSWebServiceRegisterDealer(SSObjectRegistration ObjRegistration)
        {
            this.m_ObjRegistration = ObjRegistration;
            NameValueCollection Params = new NameValueCollection();
            Params.Add("Name", m_ObjRegistration.Name);
            Params.Add("Numbers", m_ObjRegistration.Number);
            Params.Add("IntroducerID", m_ObjRegistration.IntroducerGUID);
            Params.Add("ImageIC", m_ObjRegistration.ICImageString);
            Params.Add("ImageSelfie", m_ObjRegistration.SelfieImageString);
            Params.Add("ImageBorangA", m_ObjRegistration.BorangAImageString);
            Params.Add("ImageBorangD", m_ObjRegistration.BorangDImageString);
            Params.Add("ImageUtility", m_ObjRegistration.UtilityImageString);
            Params.Add("OTPID", m_ObjRegistration.OTPID);
            Params.Add("OTP", m_ObjRegistration.OTP);

            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {

            var jobj = xml.JSONResult;
            if (xml.IsSuccess)
            {
                this.Message = SSJSON.GetStringFromJSONObject(jobj, "Message");
            }
        }
    }
}
