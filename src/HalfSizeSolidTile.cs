/*
 * A static Cat4 tile whose collision box is half the tile's height and shifted down, while it is
 * still drawn with the full texture.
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
    class HalfSizeSolidTile : SolidTile
    {
        public HalfSizeSolidTile(Texture2D texture, Vector2 position, Level currentLevel)
            : base(texture, position, currentLevel)
        { 
        }

        public override void StartUpTile()
        {
            // Replaces the base setup instead of calling it. The +8 offset is fixed: for a 32-tall
            // tile, the 16-tall body spans position.Y to position.Y + 16, which is the lower half
            // of the tile.
            tileBody = BodyFactory.Instance.CreateRectangleBody(currentLevel.sim, width, height / 2, 10.0f);
            tileBody.Position = new Vector2(position.X, position.Y + 8);
            tileBody.IsStatic = true;
            tileGeom = GeomFactory.Instance.CreateRectangleGeom(currentLevel.sim, tileBody, width, height / 2);
            tileGeom.FrictionCoefficient = 0.3f;

            tileGeom.CollisionCategories = CollisionCategory.Cat4;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {

            // Drawn around the texture centre at position, so the image fills the whole cell
            // regardless of the smaller body.
            spriteBatch.Draw(texture, position, null,
                            Color.White, tileBody.Rotation,
                            new Vector2(texture.Width / 2, texture.Height / 2), 1f, SpriteEffects.None,
                            .8f);

        }
    }
}
