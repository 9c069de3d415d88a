/*
 * Declares CartController as a static class that has no members.
 */
namespace Lanvitec.VMS.Mobile
{
    public static class CartController
    {
    }
}
