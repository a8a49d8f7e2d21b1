// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs,
// which MonoGame does not provide. Never raised here: nobody signs in, so nobody signs out.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer
        {
            get { return null; }
        }
    }
}
