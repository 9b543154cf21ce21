/*
 * A 32x12 spike object whose texture is loaded through the level's own content manager. Its geom
 * is put in Cat4, the category solid tiles use. SpikeTile creates one per tile and joins it to the
 * tile's body. Update and Draw only defer to ObjectBase.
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
    class Spikes : ObjectBase
    {
        public const int width = 32;
        public const int height = 12;

        public Spikes(Vector2 position, Level currentLevel)
            : base(currentLevel.contentManager.Load<Texture2D>("Image/objects/spikes"), position, currentLevel, width, height)
        {
            base.StartObject();
            // Cat4 makes PlatformTile.OnCollision ignore it.
            this.objectGeom.CollisionCategories = CollisionCategory.Cat4;
        }

        public override void Update(GameTime gameTime)
        {
            
            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {

            base.Draw(spriteBatch);
        }

    }
}
