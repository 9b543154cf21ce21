#region Using
using System;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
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
    /// The class for creating a falling rock object.
    /// </summary>
    class FallingRocks: ObjectBase
    {
        public bool falling; //has it fallen yet?

        //Custom Fall and Influence Area Features
        private bool timed; //does it fall based off a timer
        private double fallTimer; //the timer for this fall
        /// <summary>
        /// Seconds until this object falls.
        /// </summary>
        public double timeToFall;
        private bool playedSound; //have we played the sound yet?

        #region "Constructors"
        /// <summary>
        /// Constructor for a basic FallingRocks objects.
        /// Takes in: 
        /// The texture
        /// The position
        /// The level the object is on.
        /// </summary>
        public FallingRocks(Texture2D texture, Vector2 position, Level currentLevel)
            :this(texture, position, currentLevel, false)
        {}
        /// <summary>
        /// Constructor that takes in the above requirements.
        /// But also if the object fall on its own time.
        /// </summary>
        public FallingRocks(Texture2D texture, Vector2 position, Level currentLevel, bool timed)
            :base(texture, position, currentLevel, 26, 34)
        {
            // Default delay is 1 second. It is public so callers can change it after construction.
            timeToFall = 1;
            this.timed = timed;
        }
        #endregion
        /// <summary>
        /// Create physics body.
        /// </summary>
        public override void StartObject()
        {
            //texture data
            uint[] texdata = new uint[texture.Width * texture.Height];
            // The pixel data is traced into the polygon outline, so the collision shape follows
            // the texture rather than a box.
            texture.GetData<uint>(texdata);
            //Create rectangle
            Vertices rect = Vertices.CreatePolygon(texdata, texture.Width, texture.Height);
            //Get the centroid
            Vector2 centroid = rect.GetCentroid();
            //Begin body physics
            objectBody = BodyFactory.Instance.CreatePolygonBody(currentLevel.sim, rect, 5);
            objectBody.Position = position;
            // Starts static so the rock hangs in place until Update clears IsStatic to drop it.
            objectBody.IsStatic = true;
            // Infinite moment of inertia stops the rock from spinning when it hits something while
            // falling.
            objectBody.MomentOfInertia = float.PositiveInfinity;
            //Begin Geometry Physics
            objectGeom = GeomFactory.Instance.CreatePolygonGeom(currentLevel.sim, objectBody, rect, 0f);
            objectGeom.RestitutionCoefficient = 0f;
            objectGeom.CollisionCategories = CollisionCategory.Cat3;
            objectGeom.OnCollision += new CollisionEventHandler(OnCollision);
        }
        /// <summary>
        /// Update that takes into account method falling.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            //If the rock hasn't been told to fall already, and the character is in range
            if (!falling && !timed)
                if (currentLevel.player.playerBody.Position.X >= objectBody.Position.X)
                {
                    // Untimed rocks drop once the player's X reaches the rock's X. Nothing here
                    // resets falling, so the drop happens once.
                    falling = true;
                    objectBody.IsStatic = false;
                }
            //if the falling mechanism is timed
            if (timed)
            {
                fallTimer += gameTime.ElapsedGameTime.TotalSeconds;
                // With timeToFall = 1 at 60 updates per second, this fires after about 60 updates.
                // The timer then restarts, so it fires again every interval.
                if (fallTimer >= timeToFall)
                {
                    falling = true;
                    objectBody.IsStatic = false;
                    fallTimer = 0;
                }
            }
            //goes a down a little bit, as if gravity still affects it
            if (falling)
            {
                if (!playedSound)
                {
                    // The sound plays only if the rock is at or to the right of the camera
                    // offset's magnitude. playedSound is set either way, so a skipped sound is
                    // never retried.
                    if (objectBody.Position.X >= Math.Abs(currentLevel.cameraX))
                        AudioHandler.playSoundEffect("spikeFall");
                    playedSound = true;
                }
                // Extra downward push every update while falling, added on top of the simulator's
                // own forces.
                objectBody.ApplyForce(new Vector2(0, 1000));
            }
            base.Update(gameTime);
        }
        /// <summary>
        /// Collides only with Cat1 and Cat2 objects.
        /// </summary>
        bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // Only Cat1 and Cat2 get a collision response. Returning false lets everything else
            // pass through the rock.
            if (geom2.CollisionCategories == CollisionCategory.Cat1 ||
                    geom2.CollisionCategories == CollisionCategory.Cat2)
            {
                return true;
            } else
                return false;
        }
    }
}
