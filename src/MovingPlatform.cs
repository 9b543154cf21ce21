/*
 * Drives a platform tile to and fro along one axis by setting its body's velocity on each update
 * while it is active. Whatever of the first or second collision category touches it is given that
 * same velocity, so it rides along. The body is made dynamic but so heavy and unturnable that
 * contacts hardly shift it.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
#endregion

namespace Badass
{
    /// <summary>
    /// A platform that moves back and forth on its own, carrying what stands on it.
    /// </summary>
    class MovingPlatform : PlatformTile
    {
        private bool vertical; //false (map code 9) moves right and left, true (map code 11) moves down and up
        private int direction;
        private double moveTimer;

        public MovingPlatform(Texture2D texture, Vector2 position, Level currentLevel, bool vertical)
            : base(texture, position, currentLevel)
        {
            this.vertical = vertical;
            direction = 1;
        }

        public override void StartUpTile()
        {
            base.StartUpTile();
            tileBody.IsStatic = false;
            tileBody.IgnoreGravity = true;
            // Infinite inertia and a mass of 1e10 mean contacts barely move or turn the platform,
            // so its path comes from the velocity set in Update.
            tileBody.MomentOfInertia = float.PositiveInfinity;
            tileBody.Mass = 1e+10f;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (active)
            {
                //two tiles one way, then two tiles back
                moveTimer += gameTime.ElapsedGameTime.TotalSeconds;
                // Direction flips once 2 seconds have summed up. At 32 units a second that is 64
                // units each way horizontally; at 24 units a second it is 48 units vertically.
                if (moveTimer >= 2)
                {
                    moveTimer = 0;
                    direction = -direction;
                }
                tileBody.LinearVelocity = vertical ? new Vector2(0, 24 * direction) : new Vector2(32 * direction, 0);
            }
        }

        public override bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            if (base.OnCollision(geom1, geom2, contactList))
            {
                if (geom2.CollisionCategories == CollisionCategory.Cat1)
                    currentLevel.player.onMovingPlatform = true;
                // This replaces the toucher's whole velocity, its fall included, so it moves with
                // the platform only while contact is reported.
                if (geom2.CollisionCategories == CollisionCategory.Cat1 || geom2.CollisionCategories == CollisionCategory.Cat2)
                    geom2.Body.LinearVelocity = tileBody.LinearVelocity;
                return true;
            }

            return false;
        }
    }
}
