#region Using
using System.Linq;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Factories;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion
namespace Badass
{
    /// <summary>
    /// A platform object that gets triggered by player stepping on it.
    /// </summary>
    class RockPlatform : ObjectBase
    {
        private AntiBulletGuard platform; //That actual walk-able surface
        private bool moving; //is it moving yet?
        /// <summary>
        /// If true prevents more updating or triggering of the object.
        /// </summary>
        public bool done;

        /// <summary>
        /// Constructor for a rock platform. Takes in:
        /// The texture of this object.
        /// The position.
        /// The level the object is on.
        /// </summary>
        public RockPlatform(Texture2D texture, Vector2 position, Level currentLevel)
            : base(texture, position, currentLevel, 10, 10)
        {
            //get rid of rectangular physics
            objectBody.Dispose();
            // The base constructor built a 10 by 10 rectangle. Both body and geom are replaced by
            // a circle of radius 10 with mass 100 and an eight-edged geom, so the rock can roll.
            objectGeom.Dispose();
            //create new circle physics
            objectBody = BodyFactory.Instance.CreateCircleBody(currentLevel.sim, 10, 100);
            // The new body does not take the constructor's position, so it is set here.
            objectBody.Position = position;
            objectGeom = GeomFactory.Instance.CreateCircleGeom(currentLevel.sim, objectBody, 10, 8);
            objectGeom.RestitutionCoefficient = 0;
            // Cat4 is the category OnCollision treats as a solid obstacle, which is why that
            // handler skips this geom by reference.
            objectGeom.CollisionCategories = CollisionCategory.Cat4;
            objectGeom.CollidesWith = CollisionCategory.All;
            //begin it as not moving
            moving = false;
            //create the "platform" the player walks on
            platform = new AntiBulletGuard(new Vector2(objectBody.Position.X, objectBody.Position.Y - 16),
                currentLevel, 50, 10, 0);
            platform.objectGeom.RestitutionCoefficient = 0;
            platform.objectBody.IsStatic = false;
            // Infinite moment of inertia stops the platform from turning. Under the revolute
            // joint, the circle can spin while the walkable surface stays level.
            platform.objectBody.MomentOfInertia = float.PositiveInfinity;
            //activate OnCollision when the player "steps" on the platform
            platform.objectGeom.OnCollision += new CollisionEventHandler(OnCollision);
            //add the platform to the object list
            currentLevel.objectList.Add(platform);
            //create a joint in the platform and object so it rotates as it moves along.
            RevoluteJoint joint = JointFactory.Instance.CreateRevoluteJoint(objectBody, platform.objectBody, objectBody.Position);
            currentLevel.sim.Add(joint);
        }
        /// <summary>
        /// Move the object while it is not done; once done, hold it in place.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (!done)
            {
                // While moving, the velocity is reset to 80 to the right on every update,
                // overriding any slowing from friction or contacts.
                if (moving)
                {
                    //let it have physics
                    objectBody.IsStatic = false;
                    //move at a constant speed to the right
                    objectBody.LinearVelocity = new Vector2(80, 0);
                }
            }
            else
            {
                //take away physics
                objectBody.IsStatic = true;
                // Once done, both bodies become static and stay where they stopped.
                platform.objectBody.IsStatic = true;
            }
            base.Update(gameTime);
        }
        /// <summary>
        /// Method run when a collision occurs with the platform.
        /// </summary>
        bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // Registered only on the platform geom, so geom1 is the platform. Any Cat4 contact
            // other than the rock's own circle sets done, even before the player has stepped on
            // it.
            if(!done)
            if (geom2.CollisionCategories == CollisionCategory.Cat1 ||
                    geom2.CollisionCategories == CollisionCategory.Cat2 ||
                    geom2.CollisionCategories == CollisionCategory.Cat4)
            {
                //if the platform hits another solid object
                if (geom2.CollisionCategories == CollisionCategory.Cat4)
                    if (geom2 != this.objectGeom)
                    {
                        //stop the object from moving
                        geom2.Body.LinearVelocity = Vector2.Zero;
                        //it has reached its destination in life
                        done = true;
                        // Returning true keeps the normal contact response even on the final hit.
                        return true;
                    }
                //if the player steps on it, let it move.
                if (geom2.CollisionCategories == CollisionCategory.Cat1)
                    moving = true;
                // Cat2 bodies are carried only after a Cat1 contact has started the rock moving.
                // Each contact sets their velocity to the rock's 80 to the right.
                if (moving)
                {
                    //if the player is on the platform, mark him so.
                    if (geom2.CollisionCategories == CollisionCategory.Cat1)
                        currentLevel.player.onMovingPlatform = true;
                    //make the colliding body move along with the platform
                    geom2.Body.LinearVelocity = new Vector2(80, 0);
                }
                return true;
            }

            // Other categories collide normally.
            return true;
        }
    }
}
