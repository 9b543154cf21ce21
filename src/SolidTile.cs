/*
 * A static, solid 32x24 physics tile. The three-argument constructor marks the tile managed; the
 * first such tile creates a shared model body and geom, which StartUpTile later clones. The
 * four-argument form with unmanaged true builds the tile's own body and geom at once. StartUpTile
 * positions the body, makes it static, sets friction 0.3 and category Cat4, registers a custom
 * collision rectangle through ExtraCollision and sets the draw priority. StartUpTile must run
 * before Draw shows anything.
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
    class SolidTile : Tile
    {
        /// <summary>
        /// Filled by ExtraCollision and registered with Level.collision.
        /// </summary>
        protected CustomCollisionData tileCollision;

        static Body tileBodyModel;
        static Geom tileGeometryModel;

        /// <summary>
        /// Static, so the model is built once, in the simulation of the level that constructs the
        /// first managed tile; nothing shown resets it.
        /// </summary>
        static bool first;

        public float priority;

        public SolidTile(Texture2D texture, Vector2 position, Level currentLevel)
            : this(texture, position, currentLevel, false) {
            if (!first)
            {
                tileBodyModel = BodyFactory.Instance.CreateRectangleBody(currentLevel.sim, width, height, 10);
                // The model is parked at (-100, -100).
                tileBodyModel.Position = new Vector2(-100, -100);

                tileGeometryModel = GeomFactory.Instance.CreateRectangleGeom(currentLevel.sim, tileBodyModel, width, height);

                first = true;
            }
        }
        public SolidTile(Texture2D texture, Vector2 position, Level currentLevel, bool unmanaged)
            : base(texture, position, currentLevel, unmanaged)
        {
            if (unmanaged)
            {

                
                tileBody = BodyFactory.Instance.CreateRectangleBody(currentLevel.sim, width, height, 10);
                tileGeom = GeomFactory.Instance.CreateRectangleGeom(currentLevel.sim, tileBody, width, height);
                
            }       //two scenarios, either the tile is managed or not, managed=mass production, unmanaged=some weird attribute on the tile
        }

        public virtual void ExtraCollision()
        {
            // The rectangle is the body centre minus half the size. A body at (48, 36) gives (32,
            // 24, 32, 24).
            tileCollision = new CustomCollisionData(new FloatRectangle(tileBody.Position.X - width / 2, tileBody.Position.Y - height / 2, width, height));
            tileCollision.AddBody(tileBody);
            Level.collision.AddCustomCollisionData(tileCollision);
        }

        public override void StartUpTile()
        {

            // The null check keeps the body an unmanaged tile already built; managed tiles clone
            // the model here.
            if(tileBody == null)
                tileBody = BodyFactory.Instance.CreateBody(currentLevel.sim, tileBodyModel);
            tileBody.Position = position;

            tileBody.IsStatic = true;

            
            if(tileGeom == null)
                tileGeom = GeomFactory.Instance.CreateGeom(currentLevel.sim, tileBody, tileGeometryModel);
            // Cat4 is the category PlatformTile ignores in its collision handler.
            tileGeom.FrictionCoefficient = 0.3f; tileGeom.CollisionCategories = CollisionCategory.Cat4;



            active = true;

            ExtraCollision();

            // Priority is set last, after ExtraCollision, which subclasses may replace.
            priority = 0.80f;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Drawn centred on the body at layer depth priority, 0.8 after StartUpTile.
            if (texture != null && tileBody != null) spriteBatch.Draw(texture,
                tileBody.Position, 
                null,
                Color.White, 
                tileBody.Rotation, 
                new Vector2(texture.Width / 2, texture.Height / 2), 
                1f, 
                SpriteEffects.None, 
                priority);

            base.Draw(spriteBatch);
        }
    }
}
