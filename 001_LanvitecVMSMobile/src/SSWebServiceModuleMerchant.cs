/*
 * Base for logged-in merchant service calls; subclasses supply the function name that is appended
 * to the path.
 */
using System;

namespace Lanvitec.VMS.Mobile
{
    public abstract class SSWebServiceModuleMerchant : SSWebServiceModuleLogged
    {
        abstract protected String Function { get; }

        override protected String Module
        {
            get { return "/function/mylokasi/merchant.asmx/" + Function; }
        }
    }
}
