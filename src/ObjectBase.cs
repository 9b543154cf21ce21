/*
 * Base for non-tile level objects that have a physics presence. Each holds its texture, spawn
 * position and level. StartObject builds a static rectangle body and geom of the given size in the
 * level's simulation; an unmanaged object runs it from the constructor, while a managed one leaves
 * it for later. Draw places the texture centred on the body, following its rotation and flipped
 * vertically when upsideDown is set. Update is empty, for subclasses to override.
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
    abstract class ObjectBase
    {
        public Texture2D texture;
        public Vector2 position;

        public Body objectBody;

        public Geom objectGeom;
        
        public Level currentLevel;

        public bool upsideDown;

        int width;
        int height;

        /// <summary>
        /// When true, the constructor skips StartObject, so no body or geom exists until
        /// StartObject is called.
        /// </summary>
        public bool managed;
        public bool active;
        public bool used;

        public ObjectBase(Texture2D texture, Vector2 position, Level currentLevel, int width, int height)
            : this(texture, position, currentLevel, width, height, false) { }
        public ObjectBase(Texture2D texture, Vector2 position, Level currentLevel, int width, int height, bool managed)
        {
            this.texture = texture;
            this.position = position;
            this.currentLevel = currentLevel;

            this.width = width;
            this.height = height;

            this.managed = managed;

            if (!managed) StartObject();
        }

        public virtual void StartObject()
        {
            // Mass 1, though the body is then made static.
            objectBody = BodyFactory.Instance.CreateRectangleBody(currentLevel.sim, width, height, 1f);
            objectBody.Position = position;

            objectBody.IsStatic = true;

            objectGeom = GeomFactory.Instance.CreateRectangleGeom(currentLevel.sim, objectBody, width, height);
            

            // Marks that the body and geom now exist.
            active = true;
        }

        public virtual void Update(GameTime gameTime)
        {
            
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            // Nothing is drawn until StartObject has created the body. Layer depth 0.85.
            if (texture != null && objectBody != null) spriteBatch.Draw(texture, objectBody.Position, null, Color.White, objectBody.Rotation, new Vector2(texture.Width / 2, texture.Height / 2), 1f, upsideDown ? SpriteEffects.FlipVertically : SpriteEffects.None, .85f);
        }

        /// <summary>
        /// Stops the geom's body dead and turns off its gravity, so it stays where it is until
        /// something moves it.
        /// </summary>
        protected void HoldGeom(Geom geom)
        {
            geom.Body.LinearVelocity = Vector2.Zero;
            geom.Body.IgnoreGravity = true;
        }
    }
}
