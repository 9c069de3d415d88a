// Stand-in for the CarouselView.FormsPlugin library's event arguments (not served here): the app
// names these types in two empty handlers and uses none of their members.
using System;

namespace CarouselView.FormsPlugin.Abstractions
{
    /// <summary>
    /// Arguments of the carousel's PositionSelected event.
    /// </summary>
    public class PositionSelectedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of the carousel's Scrolled event.
    /// </summary>
    public class ScrolledEventArgs : EventArgs
    {
    }
}
