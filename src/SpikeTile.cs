/*
 * A solid tile that flips over again and again, carrying a Spikes object on its top face.
 * StartUpTile makes the body dynamic with no gravity and a very large mass, and pins it at its
 * centre with a fixed revolute joint. It also attaches the spikes with a second revolute joint at
 * the same point. Update cycles between a static pause of π/2 seconds and spinning at 1 radian per
 * second until about half a turn is done. The static onSpin toggles with each tile started, so
 * every other tile first waits an extra 2π seconds. A Cat1 contact on the spikes stops the spin
 * and restarts the pause.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Dynamics.Springs;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;

namespace Badass
{
    class SpikeTile : SolidTile
    {

        Spikes spike1;

        double timer;

        bool spinning;

        /// <summary>
        /// False while turning from 0 toward 180 degrees; true while turning back.
        /// </summary>
        bool rotation;       //false is left

        /// <summary>
        /// Shared by all instances and flipped by each StartUpTile, giving alternate tiles the
        /// initial delay.
        /// </summary>
        static bool onSpin;

        bool onSpinLocal;

        public SpikeTile(Texture2D texture, Vector2 position, Level currentLevel)
            : base(texture, position, currentLevel) { }

        public override void StartUpTile()
        {

            base.StartUpTile();
            // No bounce off the tile.
            tileGeom.RestitutionCoefficient = 0;

            tileBody.IsStatic = false;
            tileBody.IgnoreGravity = true;
            tileBody.Mass = 10000000;

            currentLevel.sim.Add(JointFactory.Instance.CreateFixedRevoluteJoint(tileBody, tileBody.Position));

            
            // Puts the spikes on the tile's top face: 16 is half the Spikes width and 6 half its
            // height. For a 32x24 texture the spike centre sits at Y - 18, 6 above the tile top at
            // Y - 12.
            spike1 = new Spikes(new Vector2(position.X-texture.Width/2+16, position.Y-texture.Height+6), currentLevel);
            spike1.objectBody.IsStatic = false;
            spike1.objectBody.IgnoreGravity = true;
            // Added to the level's object list so the spikes are updated and drawn there.
            currentLevel.objectList.Add(spike1);

            currentLevel.sim.Add(JointFactory.Instance.CreateRevoluteJoint(tileBody, spike1.objectBody, tileBody.Position));

            // The first tile started takes the initial false, the next true, and so on.
            onSpinLocal = onSpin;
            onSpin = !onSpin;

            spike1.objectGeom.OnCollision += new CollisionEventHandler(OnCollision);
        }

        public override void Update(GameTime gameTime)
        {
            if (active) {
                if (onSpinLocal)
                {
                    timer += gameTime.ElapsedGameTime.TotalSeconds;
                    // The timer is not cleared after the initial delay, so it is already past π/2
                    // and the first pause ends on the next frame.
                    if (timer >= MathHelper.TwoPi) onSpinLocal = false;
                }
                else if (spinning)
                {
                    tileBody.AngularVelocity = 1f;

                    // A half turn is done once the rotation reads at least 180 degrees while going
                    // out.
                    if (MathHelper.ToDegrees(tileBody.Rotation) >= 180 && !rotation)
                    {
                        rotation = true;
                        spinning = false;
                    }

                    // The return spin stops once the rotation reads between 0 and 179 degrees.
                    if (MathHelper.ToDegrees(tileBody.Rotation) >= 0 && MathHelper.ToDegrees(tileBody.Rotation) <= 179 && rotation) 
                    {
                        rotation = false;
                        spinning = false;
                    }
                }
                else
                {
                    tileBody.AngularVelocity = 0f;
                    spike1.objectBody.AngularVelocity = 0f;
                    // During the pause both bodies are static, so contacts cannot turn them.
                    tileBody.IsStatic = true;
                    spike1.objectBody.IsStatic = true;

                    timer += gameTime.ElapsedGameTime.TotalSeconds;
                    // π/2 is about 1.57 seconds of pause before the next flip.
                    if (timer >= MathHelper.PiOver2)
                    {
                        spinning = true;
                        tileBody.IsStatic = false;
                        spike1.objectBody.IsStatic = false;
                        timer = 0;

                    }
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Attached to the spikes' geom.
        /// </summary>
        public bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            if (geom2.CollisionCategories == CollisionCategory.Cat1)
            {
                // A Cat1 contact ends the spin and restarts the pause; the rotation flag is left
                // as it was. The contact itself is kept.
                spinning = false;
                timer = 0.0f;
            }

            return true;
        }
    }
}
