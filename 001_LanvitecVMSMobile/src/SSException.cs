using System;
using System.Threading.Tasks;

namespace Lanvitec.VMS.Base
{
    public static class SSException
    {
        /// <summary>
        /// Writes every exception that nothing else caught to the console, so that it can be read
        /// from the device log.
        /// </summary>
        public static void HandleUnexpectedException()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                Console.WriteLine("Unexpected exception: " + e.ExceptionObject);
            };

            TaskScheduler.UnobservedTaskException += (sender, e) =>
            {
                Console.WriteLine("Unexpected exception: " + e.Exception);
                e.SetObserved();
            };
        }
    }
}
