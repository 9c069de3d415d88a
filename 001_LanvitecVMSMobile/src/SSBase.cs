namespace Lanvitec.VMS.Mobile
{
    /// <summary>
    /// Base of the classes that report errors to their owner through OnError.
    /// </summary>
    public class SSBase
    {
        public event DelegateError OnError;

        protected void _OnError(string StrError)
        {
            if (OnError != null)
                OnError(StrError);
        }
    }
}
