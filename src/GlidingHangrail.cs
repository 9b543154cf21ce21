/*
 * A hangrail that slides sideways while it is ridden and drops once it meets a Cat4 trigger. Its
 * body is dynamic but ignores gravity until that drop, so only the velocity set in OnCollision
 * moves it.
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
    class GlidingHangrail : Hangrail
    {
        private bool falling;

        public GlidingHangrail(Texture2D texture, Vector2 position, Level currentLevel)
            : base(texture, position, currentLevel) { }

        public override void StartObject()
        {
            base.StartObject();

            objectGeom.Body.IsStatic = false;
            objectGeom.Body.IgnoreGravity = true;
        }

        public override bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // When the base hangrail accepts the contact, the rail and the body touching it both
            // get an x velocity of 100, so they travel together.
            if (base.OnCollision(geom1, geom2, contactList))
            {
                geom2.Body.LinearVelocity = new Vector2(100, 0);
                geom1.Body.LinearVelocity = new Vector2(100, 0);
                return true;
            }

            else
            {
                if (!falling)
                {
                    if (geom2.CollisionCategories == CollisionCategory.Cat4)
                    {
                        // Its categories are cleared and gravity is enabled so the rail drops; the
                        // falling flag limits this branch to the first trigger contact.
                        objectGeom.CollisionCategories = CollisionCategory.None;
                        objectGeom.CollidesWith = (CollisionCategory)int.MinValue;

                        objectBody.IsStatic = false;
                        objectBody.IgnoreGravity = false;
                        falling = true;
                        return true;
                    }
                }
                else
                    objectBody.ApplyForce(new Vector2(0, 5000));

                return false;
            }
        }
    }
}
