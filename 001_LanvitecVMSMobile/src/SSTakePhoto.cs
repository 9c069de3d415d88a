/*
 * Asks the platform's registered photo service to take a photo.
 */
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSTakePhoto
    {
        public static  void TakePhoto()
        {
            DependencyService.Get<SSInterfaceTakePhoto>().TakePhoto();
        }
    }
}
