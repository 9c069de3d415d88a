// Stand-in for Mono.Android's Android.OS.Bundle: saved state handed to OnCreate (always null
// from the launcher, as on a first start).
namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
    }
}
