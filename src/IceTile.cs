/*
 * A platform tile that pushes touching bodies sideways and also registers its rectangle with the
 * level's custom collision.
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
    class IceTile : PlatformTile
    {
        /// <summary>
        /// Copies the position and level from an existing Tile.
        /// </summary>
        public IceTile(Texture2D texture, Tile tile)
            : this(texture, tile.position, tile.currentLevel) { }
        public IceTile(Texture2D texture, Vector2 position, Level currentLevel) :
            base(texture, position, currentLevel) { }

        public override void StartUpTile()
        {
            base.StartUpTile();
            tileGeom.OnCollision += new CollisionEventHandler(OnCollision);
        }

        public override void ExtraCollision()
        {
            // The body position is the tile's centre, so the rectangle starts half a size back: a
            // body at (100, 50) with width and height 32 gives (84, 34, 32, 32).
            tileCollision = new CustomCollisionData(new FloatRectangle(tileBody.Position.X - width / 2,
                                                                    tileBody.Position.Y - height / 2, width, height));

            tileCollision.AddBody(tileBody);

            Level.collision.AddCustomCollisionData(tileCollision);
        }

        public override bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // When the base handler accepts the contact, a Cat1 or Cat2 body gets an x velocity of
            // 200; the method returns true either way, so the contact is always resolved.
            if (base.OnCollision(geom1, geom2, contactList))
             if (geom2.CollisionCategories == CollisionCategory.Cat1 || geom2.CollisionCategories == CollisionCategory.Cat2 && geom2.CollisionCategories != CollisionCategory.Cat11)
                geom2.Body.LinearVelocity = new Vector2(200, 0);
            return true;
        }

    }
}
