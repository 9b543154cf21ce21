/*
 * A crushing press: a NegativeTile that moves up and down one unit per update once the camera
 * reaches it, carrying a column of ten more NegativeTiles stacked above it. It reverses at the top
 * and bottom of the view and on contact with certain categories. It plays pressHit on the bottom
 * bounce and on contacts inside the view. Draw renders the column along with the press.
 */
#region Using Statements
using System;
using System.Collections.Generic;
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
    class Press : NegativeTile
    {
        private int direction;
        private bool oneOff;

        private List<NegativeTile> negatives;

        public Press(Texture2D texture, Tile tile)
            : this(texture, tile.position, tile.currentLevel, false) { }
        public Press(Texture2D texture, Vector2 position, Level currentLevel)
            : this(texture, position, currentLevel, false) { }
        public Press(Texture2D texture, Vector2 position, Level currentLevel, bool oneOff) :
            base(texture, position, currentLevel)
        {
            negatives = new List<NegativeTile>();
            this.oneOff = oneOff;
            // Direction 1 moves toward larger Y, so a new press starts moving toward the bottom of
            // the view.
            direction = 1;
        }

        public override void StartUpTile()
        {
            base.StartUpTile();

            // Tile i sits i heights above the press: with a height of 32, the tiles sit 32 through
            // 320 units above it.
            for (int i = 1; i < 11; i++)
            {
                negatives.Add(new NegativeTile(texture,
                                               new Vector2(
                                                    tileBody.Position.X,
                                                    tileBody.Position.Y - (height * i)), currentLevel));
            }
            foreach (NegativeTile n in negatives)
            {
                n.StartUpTile();
                n.priority = 1f;
            }

            priority = 1f;
        }

        public override bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // The base handler runs for its side effects only; its result is ignored, and this
            // method returns true for every geom except those tagged "boss".
            base.OnCollision(geom1, geom2, contactList);
            if((string)geom2.Tag == "boss") return false;
            if (geom2.CollisionCategories == CollisionCategory.Cat4 || geom2.CollisionCategories == CollisionCategory.Cat6 ||
                geom2.CollisionCategories == CollisionCategory.Cat1)
            {
                // The sound plays only when the press's X lies inside the camera view, but the
                // direction flips either way, sending the press back up.
                if (tileBody.Position.X >= Math.Abs(currentLevel.cameraX) && tileBody.Position.X <= Math.Abs(currentLevel.cameraX) + Level.cameraWidth)
                    AudioHandler.playSoundEffect("pressHit");
                direction = -1;
            }

            return true;
        }

        public override void Update(GameTime gameTime)
        {
            if (active)
            {
                // A press to the right of the camera view stays frozen until the view reaches its
                // X.
                if (tileBody.Position.X <= Math.Abs(currentLevel.cameraX) + Level.cameraWidth)
                {
                    // Y + height <= 0 means the press has cleared the top of the view, and Y >=
                    // cameraHeight means its top has reached the bottom edge.
                    if (tileBody.Position.Y + height <= 0)
                    {
                        direction = 1;
                    }
                    if (tileBody.Position.Y >= Level.cameraHeight)
                    {
                        direction = -1;
                        AudioHandler.playSoundEffect("pressHit");
                    }

                    if (direction == 1)
                    {
                        tileBody.Position = new Vector2(tileBody.Position.X, tileBody.Position.Y + 1);
                        // Each column tile moves by the same unit, so the column keeps its
                        // spacing; at 60 updates per second the press travels 60 units a second.
                        for (int i = 0; i < negatives.Count; i++)
                        {
                            negatives[i].tileBody.Position = new Vector2(negatives[i].tileBody.Position.X,
                                                                            negatives[i].tileBody.Position.Y + 1);
                        }
                    }
                    else
                    {
                        tileBody.Position = new Vector2(tileBody.Position.X, tileBody.Position.Y - 1);
                        for (int i = 0; i < negatives.Count; i++)
                        {
                            negatives[i].tileBody.Position = new Vector2(negatives[i].tileBody.Position.X,
                                                                            negatives[i].tileBody.Position.Y - 1);
                        }
                    }
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            // Column tiles are drawn after the press, so they appear over it where they overlap.
            foreach (NegativeTile n in negatives)
                n.Draw(spriteBatch);
        }

    }
}
