/*
 * A platform that stays still until a Cat1 geom touches it, then moves right at velocity (80, 0)
 * and carries the player. It stops for good when it meets a Cat4 geom. OnCollision sets the
 * touched and stopped flags, and Update turns them into motion.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;


namespace Badass
{
    class PlatformBoard : PlatformTile
    {
        bool touchedByPlayer;
        bool stopped;
        /// <summary>
        /// Milliseconds since stopping; counting ends once the value passes 150.
        /// </summary>
        double momentStop;

        public PlatformBoard(Texture2D texture, Vector2 position, Level currentLevel)
            : base(texture, position, currentLevel)
        { }

        public override void StartUpTile()
        {
            base.StartUpTile();
            tileBody.IsStatic = false;
            tileBody.IgnoreGravity = true;
            // Infinite inertia stops it from rotating and the huge mass keeps contacts from
            // pushing it, while the body stays dynamic so its velocity can move it.
            tileBody.MomentOfInertia = float.PositiveInfinity;
            tileBody.Mass = 1e+10f;
            tileGeom.OnCollision += new CollisionEventHandler(OnCollision);
            alwaysActive = true;

        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // momentStop overshoots 150 by at most one update's time, then stays fixed.
            if(stopped && momentStop <= 150)
                momentStop+=gameTime.ElapsedGameTime.TotalMilliseconds;

            // The velocity is reapplied on every update until the board stops.
            if (touchedByPlayer)
                if(!stopped)
                    tileBody.LinearVelocity = new Vector2(80,0);
            
        }

        /// <summary>
        /// An empty override, so the base ExtraCollision behaviour does not run for this board.
        /// </summary>
        public override void ExtraCollision()
        {
            
        }
        public override bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // Only contacts that the base handler accepts are considered.
            if (base.OnCollision(geom1, geom2, contactList))
            {
                if (geom2.CollisionCategories == CollisionCategory.Cat1)
                {
                    touchedByPlayer = true;
                    // While the board moves, the player's velocity is forced to match it, so the
                    // player rides along.
                    if (!stopped)
                        geom2.Body.LinearVelocity = new Vector2(80, 0);
                    // For the first 100 ms after the stop, each contact zeroes the player's
                    // velocity, which cancels the carried speed.
                    if(stopped & momentStop <= 100)
                        geom2.Body.LinearVelocity = Vector2.Zero;
                    return true;
                }

                if (geom2.CollisionCategories == CollisionCategory.Cat4)
                {
                    // stopped is never cleared, so a board makes only one trip.
                    stopped = true;
                    tileBody.LinearVelocity = Vector2.Zero;
                    return true;
                }
            }

            return false;
        }

        
    }
}
