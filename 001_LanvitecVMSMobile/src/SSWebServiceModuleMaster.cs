/*
 * Base for master service calls, sent without token, reference or hash because it derives directly
 * from SSWebServiceModule.
 */
using System;

namespace Lanvitec.VMS.Mobile
{
    public abstract class SSWebServiceModuleMaster : SSWebServiceModule
    {
        abstract protected String Function { get; }

        override protected String Module
        {
            get { return "/function/master/master.asmx/" + Function; }
        }
    }
}
