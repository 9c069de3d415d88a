/*
 * Base for logged-in insurance calls; each subclass names its function, which is appended to the
 * path.
 */
using System;

namespace Lanvitec.VMS.Mobile
{
    public abstract class SSWebServiceModuleInsurance : SSWebServiceModuleLogged
    {
        abstract protected String Function { get; }

        override protected String Module
        {
            get { return "/function/insurance/insurance.asmx/" + Function; }
        }
    }
}
