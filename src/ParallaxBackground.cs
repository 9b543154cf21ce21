/*
 * Scrolls a repeating background using four copies of one image laid side by side. As the camera
 * advances by one image width, the next copy in turn is moved four widths ahead. Camera movement
 * backwards lowers the progress counter, but copies only ever move right.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace Badass {
    class ParallaxBackground {
        private Vector2 position1;
        private Vector2 position2;
        private Vector2 position3;
        private Vector2 position4;

        private Texture2D image;
        private Level currentLevel;

        /// <summary>
        /// positionTurn picks which copy jumps next, cycling 1, 2, 3, 4. Example with width 256:
        /// copies start at 0, 256, 512 and 768. After the camera moves 256, copy 1 moves to 1024.
        /// </summary>
        private int positionTurn;
        private float currentProgress;
        private bool timeToMove;
        private float previousCamera;

        public ParallaxBackground(Vector2 position, Texture2D image, Level currentLevel) {
            this.currentLevel = currentLevel;

            this.image = image;
            this.position1 = position;
            this.position2 = new Vector2(this.position1.X + this.image.Width, this.position1.Y);
            this.position3 = new Vector2(this.position1.X + this.image.Width * 2, this.position1.Y);
            this.position4 = new Vector2(this.position1.X + this.image.Width * 3, this.position1.Y);

            currentProgress = 0;
            positionTurn = 1;
        }


        /// <summary>
        /// previousCamera starts at 0, so the first call counts the whole current camera offset as
        /// progress.
        /// </summary>
        public void Update(GameTime gameTime) {
            float difference = Math.Abs(currentLevel.cameraX) - previousCamera;
            previousCamera = Math.Abs(currentLevel.cameraX);

            currentProgress += difference;

            // Repeats, moving at most one copy per full width of progress, until at least one copy
            // starts right of the camera's left edge.
            while(true) {
                if(currentProgress >= image.Width) {
                    timeToMove = true;
                    currentProgress -= image.Width;
                }

                if(timeToMove && positionTurn == 1) {
                    position1.X += image.Width * 4;
                    timeToMove = false;
                    positionTurn = 2;
                }
                if(timeToMove && positionTurn == 2) {
                    position2.X += image.Width * 4;
                    timeToMove = false;
                    positionTurn = 3;
                }
                if(timeToMove && positionTurn == 3) {
                    position3.X += image.Width * 4;
                    timeToMove = false;
                    positionTurn = 4;
                }
                if(timeToMove && positionTurn == 4) {
                    position4.X += image.Width * 4;
                    timeToMove = false;
                    positionTurn = 1;
                }
                if(position1.X > Math.Abs(currentLevel.cameraX) || position2.X > Math.Abs(currentLevel.cameraX) || position3.X > Math.Abs(currentLevel.cameraX) || position4.X > Math.Abs(currentLevel.cameraX)) break;
            }
        }

        public void Draw(SpriteBatch spriteBatch) {
            spriteBatch.Draw(image, position1, Color.White);
            spriteBatch.Draw(image, position2, Color.White);
            spriteBatch.Draw(image, position3, Color.White);
            spriteBatch.Draw(image, position4, Color.White);
        }
    }
}
