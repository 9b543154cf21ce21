/*
 * Makes a platform tile fall some time after it is touched. A qualifying contact starts a timer,
 * and once more than three seconds have passed the tile stops colliding, becomes dynamic and is
 * pushed downward every frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;

namespace Badass
{
    class FallingTile : PlatformTile
    {
        double fallTimer;
        /// <summary>
        /// Set by OnCollision and never cleared, so one contact is enough to start the countdown.
        /// </summary>
        bool falling;
        bool playedSound;

        public FallingTile(Texture2D texture, Vector2 position, Level currentLevel)
            : base(texture, position, currentLevel)
        {
            fallTimer = 0;
            falling = false;
        }

        public override void Update(GameTime gameTime)
        {
            if (active)
            {
                if (falling)
                    fallTimer += gameTime.ElapsedGameTime.TotalSeconds;
                // Runs on every frame after the threshold, so the downward force keeps being
                // applied.
                if( fallTimer > 3)
                {
                    if (!playedSound)
                    {
                        // The sound plays only if the tile is not left of the camera's edge.
                        // playedSound is set either way, so the sound never plays later.
                        if (tileBody.Position.X >= Math.Abs(currentLevel.cameraX))
                            AudioHandler.playSoundEffect("tileFalling");
                        playedSound = true;
                    }
                    // The tile is given no categories, and CollidesWith is reduced to the
                    // int.MinValue bit. A positive Y force points down the screen.
                    tileGeom.CollisionCategories = CollisionCategory.None;
                    tileGeom.CollidesWith = unchecked((CollisionCategory)int.MinValue);
                    tileBody.IsStatic = false;
                    tileBody.ApplyForce(new Vector2(0, 5000));
                }
            }
            base.Update(gameTime);
        }
        
        public override bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // A contact the base accepts starts the fall unless it comes from Cat11. A Cat7
            // contact starts the fall even when the base rejects it, and still returns false.
            if (base.OnCollision(geom1, geom2, contactList))
            {
                
                if (geom2.CollisionCategories != CollisionCategory.Cat11)
                    falling = true;
                return true;
            }
            else if (geom2.CollisionCategories == CollisionCategory.Cat7)
                falling = true;
            return false;
        }
    }
}
