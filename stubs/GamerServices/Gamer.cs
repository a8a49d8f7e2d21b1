// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.Gamer (an Xbox LIVE profile),
// which MonoGame does not provide. Nobody is ever signed in.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class Gamer
    {
        // the one collection of signed-in gamers; always empty here
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        internal Gamer()
        {
        }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag
        {
            get { return null; }
        }
    }
}
