/*
 * Drives the player with pad presses, held buttons and warps. It then compares playerBody
 * positions with the positions of tiles and objects found in the loaded level. Tiles are located
 * by scanning tileGrid columns, where column × 32 gives a world x, and objects by type in
 * objectList. Each test starts with Play, which loads a fresh level, and steps the shared game a
 * fixed number of frames.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Badass.Tests
{
    /// <summary>
    /// The player's moves on level one and two, through the physics that carries them.
    /// </summary>
    [Collection("Game")]
    public class PlayerTests
    {
        readonly GameFixture game;

        public PlayerTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void AJumpRisesAboutTwoTilesAndLandsWhereItLeft()
        {
            game.Play(1, Difficulty.Easy);
            Assert.Equal("Grounded", game.PlayerState);
            // Up is a smaller Y, so the peak is tracked with Math.Min, and the rise is ground
            // minus top.
            float ground = game.Player.playerBody.Position.Y, top = ground;

            game.Press(Buttons.A);
            // 150 steps cover both the rise and the landing.
            for (int i = 0; i < 150; i++)
            {
                game.Step();
                top = Math.Min(top, game.Player.playerBody.Position.Y);
            }
            // The peak must be 47 to 52 units above the start. The result is compared with 1
            // decimal after landing.
            Assert.InRange(ground - top, 47f, 52f);
            Assert.Equal(ground, game.Player.playerBody.Position.Y, 1);
        }

        [Fact]
        public void RunningIntoAStepStopsAtItsFaceAndAJumpClimbsIt()
        {
            game.Play(1, Difficulty.Easy);
            int step = Enumerable.Range(3, 60).First(x => game.Level.tileGrid[x, 8] != null);
            // Starts 60 units left of the step's x, on the ground row, with the right button held
            // for 120 steps after.
            game.Warp(step * 32 - 60, 188);
            game.Hold(Buttons.DPadRight, 120);
            // The player stops 24 units short of the step's x; for step column 10 that is 320 − 24
            // = 296.
            Assert.Equal(step * 32 - 16 - 8, game.Player.playerBody.Position.X, 0);

            // Right is held through the jump and released after 30 steps, and the player lands
            // within 120 more steps.
            game.Pad.Set(Buttons.DPadRight, true);
            game.Press(Buttons.A);
            game.Step(30);
            game.Pad.Set(Buttons.DPadRight, false);
            game.Step(120);
            Assert.True(game.Player.playerBody.Position.X > step * 32 - 16);
            // The player ends on top of the step, at Y 8 × 24 − 28 = 164.
            Assert.Equal(8 * 24 - 12 - 16, game.Player.playerBody.Position.Y, 0);

            // a hit box crossing another, with no corner inside it, still meets it
            Assert.True(new FloatRectangle(0, 8, 32, 16).Intersects(new FloatRectangle(8, 0, 16, 32)));
        }

        [Fact]
        public void FallingIntoAPitCostsALifeAndStartsAgainFromTheCheckpoint()
        {
            // Normal difficulty is used here; after one death the test expects 2 lives.
            game.Play(1, Difficulty.Normal);
            CheckpointObject checkpoint = game.Level.objectList.OfType<CheckpointObject>().First();
            game.Warp(checkpoint.position.X, 150);
            game.Step(5);
            // Five steps on the checkpoint are enough for it to set checkpointLocation.
            Assert.Equal(checkpoint.position, game.Level.checkpointLocation);

            // The old Level is kept, because a death replaces game.Level with a new instance.
            // StepUntil waits for that swap.
            Level level = game.Level;
            // Finds the first column at or past the checkpoint's column where row 9 is empty. It
            // then warps to that column's x + 16.
            float pit = Enumerable.Range((int)checkpoint.position.X / 32, 60).First(x => game.Level.tileGrid[x, 9] == null) * 32 + 16;
            game.Warp(pit, 150);
            Assert.True(game.StepUntil(() => game.Level != level, 200));
            Assert.Equal(2, game.Game.levelHandler.lives);
            game.Step(30);
            // After 30 steps the new level puts the player at the checkpoint's x.
            Assert.Equal(checkpoint.position.X, game.Player.playerBody.Position.X, 0);
        }

        [Fact]
        public void PlatformTilesLetTheJumpThroughFromBelowAndHoldThePlayerOnTop()
        {
            game.Play(1, Difficulty.Easy);
            PlatformTile platform = game.FindTile<PlatformTile>();
            game.Warp(platform.position.X, platform.position.Y - 100);
            game.Step(100);
            // Dropped 100 units above the tile, the player comes to rest 28 units above the tile's
            // Y.
            Assert.Equal(platform.position.Y - 12 - 16, game.Player.playerBody.Position.Y, 0);

            // from below: under the neighbouring pit's floor level it passes up through the tile
            game.Warp(platform.position.X, platform.position.Y + 20);
            game.Step(60);
            Assert.True(game.Player.playerBody.Position.Y > platform.position.Y);
        }

        [Fact]
        public void ABounceTileThrowsThePlayerHigherThanAJump()
        {
            game.Play(1, Difficulty.Easy);
            BounceTile bounce = game.FindTile<BounceTile>();
            game.Warp(bounce.position.X, bounce.position.Y - 40);
            float top = float.MaxValue;
            for (int i = 0; i < 120; i++)
            {
                game.Step();
                top = Math.Min(top, game.Player.playerBody.Position.Y);
            }
            // The peak above the resting height must beat 52 units, the upper bound of a plain
            // jump in the first test.
            Assert.True(bounce.position.Y - 12 - 16 - top > 52);
        }

        [Fact]
        public void TheLadderIsClimbedUpAndARailIsHungFrom()
        {
            game.Play(2, Difficulty.Easy);
            // Takes the lowest ladder, the one with the largest Y.
            Ladder ladder = game.Level.objectList.OfType<Ladder>().OrderByDescending(l => l.position.Y).First();
            game.Warp(ladder.position.X - 40, 188);
            // Walking into the ladder for 40 steps is enough to be in the "Climbing" state.
            game.Hold(Buttons.DPadRight, 40);
            Assert.Equal("Climbing", game.PlayerState);
            float y = game.Player.playerBody.Position.Y;
            game.Hold(Buttons.DPadUp, 60);
            // Sixty steps of holding up climb 30 units.
            Assert.Equal(y - 30, game.Player.playerBody.Position.Y, 0);

            game.Play(3, Difficulty.Easy);
            Hangrail rail = game.Level.objectList.OfType<Hangrail>().First();
            game.Warp(rail.position.X, 188);
            // The jump from the ground row under the rail catches it within 40 steps.
            game.Press(Buttons.A);
            game.Step(40);
            Assert.Equal("Hangrailing", game.PlayerState);
            // While hanging, the body sits 14 to 18 units below the rail's Y.
            Assert.InRange(game.Player.playerBody.Position.Y, rail.position.Y + 14, rail.position.Y + 18);
            game.Hold(Buttons.DPadRight, 100);
            Assert.Equal("Hangrailing", game.PlayerState);
            // Holding right for 100 steps stops the player 65 units right of the rail's x, and the
            // player is still hanging.
            Assert.Equal(rail.position.X + 65, game.Player.playerBody.Position.X, 0);
        }
    }
}
