/*
 * Base for every level tile. It holds the texture, position and owning level, and fixes the tile
 * size at 32x24. It also declares the physics body and geom, which only subclasses fill in.
 * StartUpTile, Update and Draw are empty virtuals that subclasses override. The unmanaged flag
 * tells SolidTile to build its own body in the constructor rather than clone the shared model.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;

namespace Badass
{
    class Tile
    {
        public Texture2D texture;
        public Vector2 position;

        public Level currentLevel;

        public const int width = 32;
        /// <summary>
        /// Subclasses use these constants for body size and edge offsets; height / 2 is 12.
        /// </summary>
        public const int height = 24;

        /// <summary>
        /// The same 32x24 size as a vector.
        /// </summary>
        public static Vector2 Size = new Vector2(width, height);

        /// <summary>
        /// Both stay null until a subclass creates them.
        /// </summary>
        public Geom tileGeom;
        public Body tileBody;

        public bool active;
        public bool alwaysActive;
        public bool used;
        /// <summary>
        /// Stored as passed; the three-argument constructor sets it false.
        /// </summary>
        public bool unmanaged;

        public Tile(Texture2D texture, Vector2 position, Level currentLevel)
            : this(texture, position, currentLevel, false) { }
        public Tile(Texture2D texture, Vector2 position, Level currentLevel, bool unmanaged)
        {
            this.texture = texture;
            this.position = position;
            this.currentLevel = currentLevel;
            this.unmanaged = unmanaged;
        }

        public virtual void StartUpTile() { }

        public virtual void Update(GameTime gameTime) { }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            
        }

    }
}
