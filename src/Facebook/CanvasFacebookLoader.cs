using UnityEngine;

namespace Facebook
{
    //use this to load the normal facebook... might be confusing with the "CanvasFacebook" that we get.
    //I can't call it normal though, because we couldn't overload on assets.
    public class CanvasFacebookLoader : FB.RemoteFacebookLoader
    {
        protected override string className
        {
            get {
                // Must match the CanvasFacebook class name exactly, since it is given only as a
                // string.
                return "CanvasFacebook";
            }
        }
    }
}
