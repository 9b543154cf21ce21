#region Using

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;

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
    /// Tile that kills the player on contact.
    /// </summary>
    class NegativeTile : SolidTile
    {
            #region "Constructors"
        /// <summary>
        /// Constructor for a NegativeTile. Takes in:
        /// The texture of the tile.
        /// The tile whose position and Level will be used.
        /// </summary>
        public NegativeTile(Texture2D texture, Tile tile)
            : this(texture, tile.position, tile.currentLevel)
        {

        }
        /// <summary>
        /// Constructor for a NegativeTile. Takes in:
        /// The texture of the tile.
        /// The location where the tile will set up shop.
        /// The Level the tile will be on.
        /// </summary>
        public NegativeTile(Texture2D texture, Vector2 position, Level currentLevel)
            : base(texture, position, currentLevel)
        {
        }
        #endregion

            /// <summary>
            /// Nothing extra to collide with.
            /// </summary>
        public override void ExtraCollision()
        {
        }

        /// <summary>
        /// Set up the tile's collision category and collision handler.
        /// </summary>
        public override void StartUpTile()
        {
            // Must run first so that tileGeom is set up before its category and handler are
            // changed.
            base.StartUpTile();
            // Cat3 is shared with falling rocks. The handler below returns false for Cat3, so
            // these tiles pass through each other and through the rocks.
            tileGeom.CollisionCategories = CollisionCategory.Cat3;
            tileGeom.OnCollision += new CollisionEventHandler(OnCollision);
            tileGeom.Tag = "negativetile";
        }
        /// <summary>
        /// This method is called if a geom collides with the object.
        /// Get parameters are the two geoms that collide and the contact list
        /// of the collision carried from the collisionEventHandler.
        /// </summary>
        public virtual bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // Cat9, Cat10 and Cat3 pass through without contact, and none of them can trigger a
            // death.
            if (geom2.CollisionCategories == CollisionCategory.Cat9)
                return false;
            else if (geom2.CollisionCategories == CollisionCategory.Cat10)
                return false;
            else if (geom2.CollisionCategories == CollisionCategory.Cat3)
                return false;
            if (geom2.CollisionCategories == CollisionCategory.Cat1)
            {
                // With invulnerability or godMode set, the player survives but the tile still
                // blocks them, because execution falls through to return true.
                if (!(currentLevel.player.invulnerability || currentLevel.player.godMode))
                {
                    AudioHandler.playSoundEffect("playerDead");
                    currentLevel.player.playerDying = true;
                }
            }
            // All categories not rejected above, Cat1 included, collide solidly.
            return true;
        }
    }
}
