// Stand-in for Xbox LIVE GamerServices (Microsoft.Xna.Framework.GamerServices), a sign-in and
// marketplace service that does not exist here. No profile can sign in, so the game always runs as
// an unpaid trial: only a test's own call to Guide.SimulateTrialMode may change that. No guide overlay
// is ever shown, and the marketplace cannot be opened.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            throw new InvalidOperationException("No profile can sign in to the marketplace here.");
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game) { }
    }
}

// Xbox LIVE networking and XNA's storage API, named by the game's using lines; nothing here uses them.
namespace Microsoft.Xna.Framework.Net { }
namespace Microsoft.Xna.Framework.Storage { }
