// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.SignedInEventArgs,
// which MonoGame does not provide. Never raised here: nobody signs in.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInEventArgs : EventArgs
    {
        public SignedInGamer Gamer
        {
            get { return null; }
        }
    }
}
