/*
 * A textureless 10 by 300 trigger in category Cat4 that switches the player's zero-gravity state
 * when a Cat1 geom passes through it.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;
#endregion

namespace Badass
{
    class GravityOffTrigger : ObjectBase
    {
        bool off; //denotes whether gravity should be switched off or not

        public GravityOffTrigger(Vector2 position, Level currentLevel, bool off) :
            base(null, position, currentLevel, 10, 300)
        {
            objectGeom.CollisionCategories = CollisionCategory.Cat4;
            objectGeom.OnCollision += new CollisionEventHandler(OnCollision);

            this.off = off;
        }

        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            if (geom2.CollisionCategories == CollisionCategory.Cat1)
            {
                // Switching off only sets the player's zeroGravity flag, while switching back on
                // also sets the simulation's gravity to (0, 300).
                if (off)
                    currentLevel.player.zeroGravity = true;
                else
                {
                    currentLevel.player.zeroGravity = false;
                    currentLevel.sim.Gravity = new Vector2(0, 300);
                }
            }

            // Returning false lets bodies pass through the trigger instead of colliding with it.
            return false;
        }

    }
}
