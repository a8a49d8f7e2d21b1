// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.GamerPrivileges,
// which MonoGame does not provide. Nobody is signed in, so nothing is allowed.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }
}
