#region Using
using System;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Dynamics.Joints;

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
    /// Placeable object that allows the player to move vertically.
    /// </summary>
    class Ladder : ObjectBase
    {
        /// <summary>
        /// Constructor a Ladder Object. Takes in:
        /// Texture of the object.
        /// Position of the object.
        /// Level the object will b placed on.
        /// </summary>
        public Ladder(Texture2D texture, Vector2 position, Level currentLevel)
            : base(texture, position, currentLevel, 1, 24)
        {

        }
        /// <summary>
        /// Set the ladder's collision categories.
        /// </summary>
        public override void StartObject()
        {
            //fix some collisions
            base.StartObject();
            // Set after base.StartObject so these values replace whatever category and mask the
            // base assigned.
            objectGeom.CollisionCategories = CollisionCategory.Cat5;
            // The mask excludes Cat3, the category used by falling rocks and negative tiles, so
            // the ladder never collides with them.
            objectGeom.CollidesWith = ~CollisionCategory.Cat3; //everything but Cat3
        }
    }
}
