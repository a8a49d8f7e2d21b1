// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.Guide (the Xbox guide and marketplace),
// which MonoGame does not provide. No guide UI is ever shown and the game stays the unpaid trial.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        private static bool simulateTrialMode = true;

        // XNA's switch for testing trial behaviour; only a test's own code may change it
        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        // the game is unpaid: the trial unless a test says otherwise
        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        // no guide UI is ever shown
        public static bool IsVisible
        {
            get { return false; }
        }

        // there is no marketplace here: nothing is bought
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        // there is no Xbox LIVE here: nobody is signed in
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        // no message box was shown, so no button was chosen
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return null;
        }
    }
}
