/*
 * Gives CompiledFacebookLoader its Facebook object by fetching an IOSFacebook component from
 * FBComponentFactory.
 */
using FB;

namespace Facebook
{

    public class IOSFacebookLoader : CompiledFacebookLoader
    {
        protected override global::IFacebook fb
        {
            get { return FBComponentFactory.GetComponent<IOSFacebook>(); }
        }
    }

}
