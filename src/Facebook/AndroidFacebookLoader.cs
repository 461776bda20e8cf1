using UnityEngine;

namespace Facebook
{
    //android loader that is just the compiled code.
    public class AndroidFacebookLoader : FB.CompiledFacebookLoader
    {
        protected override IFacebook fb
        {
            get
            {
                // Supplies the Android implementation as a component from the factory.
                return FBComponentFactory.GetComponent<AndroidFacebook>();
            }
        }
    }
}
