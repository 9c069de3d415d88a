/*
 * Plain data holder carrying a single image URL string.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSCarouselImage
    {
        #region Declaration
        public string URL { get; set; }
        #endregion

        public SSCarouselImage()
        {
        }
    }
}
