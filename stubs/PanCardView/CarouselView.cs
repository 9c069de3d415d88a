// Stand-in for the PanCardView library's CarouselView (not served here): only the members this
// app calls.
namespace PanCardView
{
    /// <summary>
    /// A CardsView whose items slide side by side; here it shows one item at a time like
    /// CardsView.
    /// </summary>
    public class CarouselView : CardsView
    {
    }
}
