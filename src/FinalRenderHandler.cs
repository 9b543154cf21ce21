/*
 * Presents each frame. Scene drawing goes into one static off-screen target sized to
 * LevelHandler's screen dimensions. Draw copies that target to the back buffer, shifted and scaled
 * for the title-safe offset and ratio stored in the save data. renderSet records whether Target
 * has been read since the last presentation.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Badass
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class FinalRenderHandler : Microsoft.Xna.Framework.DrawableGameComponent
    {
        SpriteBatch spriteBatch;

        public static bool renderSet;

        static RenderTarget2D target;
        public static RenderTarget2D Target
        {
            get
            {
                // Reading the property, not the field, raises renderSet, and Draw clears it again
                // after presenting.
                renderSet = true;
                return target;
            }
            set
            {
                target = value;
            }
        }

        public FinalRenderHandler(Game game)
            : base(game)
        {
            target = new RenderTarget2D(game.GraphicsDevice, LevelHandler.screenWidth, LevelHandler.screenHeight, false, game.GraphicsDevice.DisplayMode.Format, DepthFormat.None);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Unbinding the target comes first because a render target cannot be drawn as a
            // texture while it is still bound; clearing to black fills whatever the shifted,
            // scaled image leaves uncovered.
            this.Game.GraphicsDevice.SetRenderTarget(null);
            this.Game.GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();

            spriteBatch.Draw(target, SaveHandler.saveData.titleSafeVector2, null, Color.White, 0f, Vector2.Zero, SaveHandler.saveData.titleSafeRatio, SpriteEffects.None, 0f);

            spriteBatch.End();

            renderSet = false;
            base.Draw(gameTime);
        }
    }
}
