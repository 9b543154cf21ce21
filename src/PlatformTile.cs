/*
 * A one-way platform: solid when the player lands from above, passable from below. Update tracks
 * whether the bottom of the player's body, taken as 16 below its centre, has been at or above the
 * tile's top edge. OnCollision lets Cat1 geoms collide only while that holds, and tags the tile
 * geom with the outcome. Cat4 geoms, the category solid tiles and spikes use, never collide with
 * it. ExtraCollision is overridden empty, so no custom collision data is registered for this tile.
 */
using System;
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
    class PlatformTile : SolidTile
    {

        bool playerWasAbove;

        public PlatformTile(Texture2D texture, Vector2 position, Level currentLevel)
            : base(texture, position, currentLevel) { }

        public override void StartUpTile()
        {
            base.StartUpTile();

            // The handler is attached after the base sets up the geom, so tileGeom exists here.
            tileGeom.OnCollision += new CollisionEventHandler(OnCollision);
        }

        public override void ExtraCollision()
        { }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (active)
            {
                // height / 2 is integer 12, so the tile's top edge is Y - 12.
                if (currentLevel.player.playerBody.Position.Y + 16 <= tileBody.Position.Y - height / 2)
                    playerWasAbove = true;

                
                if (playerWasAbove) {
                    // Cleared once the player's bottom is more than 3 pixels below the top. With
                    // the top at 200, a bottom of 204 clears it (200 < 201), but 203 does not (200
                    // < 200 is false).
                    if (Math.Floor(tileBody.Position.Y - height / 2) < Math.Floor(currentLevel.player.playerBody.Position.Y + 16) - 3)
                        playerWasAbove = false;
                }
            }

        }

        /// <summary>
        /// Returning true keeps the contact and false ignores it. The tag on geom1 records which
        /// case applied for the latest Cat1 contact.
        /// </summary>
        public virtual bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            if (geom2.CollisionCategories == CollisionCategory.Cat1)
            {
                if (playerWasAbove)
                {
                    geom1.Tag = "PlatformAbove";
                    return true;
                }
                else
                {
                    geom1.Tag = "PlatformBelow";
                    return false;
                }
            }
            else  if (geom2.CollisionCategories == CollisionCategory.Cat4) return false;
            else return true;



            

        }
    }
}
