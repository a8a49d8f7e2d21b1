// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.GamerServicesComponent,
// which MonoGame does not provide. There are no gamer services to run, so it does nothing.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
