/*
 * Base for calls to the logon service path; these are sent without token, reference or hash
 * fields.
 */
using System;

namespace Lanvitec.VMS.Mobile
{
    public abstract class SSWebServiceModuleLogon : SSWebServiceModule
    {
        abstract protected String Function { get; }

        override protected String Module
        {
            get { return "/function/user/logon.asmx/" + Function; }
        }
    }
}
