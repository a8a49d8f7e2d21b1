// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.SignedInGamerCollection,
// which MonoGame does not provide. Nobody is ever signed in, so it stays empty.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection()
            : base(new List<SignedInGamer>())
        {
        }

        // the gamer signed in on that controller: nobody
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }
}
