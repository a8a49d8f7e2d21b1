// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.SignedInGamer (a gamer signed in on a controller),
// which MonoGame does not provide. Nobody is ever signed in, so the events are never raised.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamer : Gamer
    {
        private GamerPrivileges privileges = new GamerPrivileges();

        internal SignedInGamer()
        {
        }

        // never raised: handlers are accepted and dropped
        public static event EventHandler<SignedInEventArgs> SignedIn
        {
            add { }
            remove { }
        }

        // never raised: handlers are accepted and dropped
        public static event EventHandler<SignedOutEventArgs> SignedOut
        {
            add { }
            remove { }
        }

        // the same collection as Gamer.SignedInGamers
        public new static SignedInGamerCollection SignedInGamers
        {
            get { return Gamer.SignedInGamers; }
        }

        public PlayerIndex PlayerIndex
        {
            get { return PlayerIndex.One; }
        }

        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public GamerPrivileges Privileges
        {
            get { return privileges; }
        }

        // there is no profile to fetch
        public void GetProfile()
        {
        }
    }
}
