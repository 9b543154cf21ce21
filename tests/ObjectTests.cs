/*
 * Checks three level objects against the live physics: moving platforms on levels 3 and 5 that
 * must carry the player and still let it jump, a RockPlatform added by hand to level 1 that rides
 * until it meets the step, and a music trigger on level 9 that swaps the AudioHandler cue. Each
 * test reloads a level with Play and finds its objects through FindTile or objectList, not through
 * fixed coordinates.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Badass.Tests
{
    [Collection("Game")]
    public class ObjectTests
    {
        readonly GameFixture game;

        public ObjectTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void MovingPlatformsCarryThePlayerAcrossAndUpAndLetItJump()
        {
            game.Play(3, Difficulty.Easy);
            game.Player.godMode = true;
            MovingPlatform across = game.FindTile<MovingPlatform>();
            game.Warp(across.position.X - 64, 188);
            game.Warp(across.tileBody.Position.X, across.position.Y - 40);
            game.Step(60);
            // The player may land within the first 60 steps or up to 10 steps later; either
            // passes.
            Assert.True(game.Player.onMovingPlatform || game.StepUntil(() => game.Player.onMovingPlatform, 10));
            // it rides along, even as the platform turns back
            float offset = game.Player.playerBody.Position.X - across.tileBody.Position.X;
            for (int i = 0; i < 25; i++)
            {
                game.Step(10);
                Assert.InRange(game.Player.playerBody.Position.X - across.tileBody.Position.X, offset - 1.5f, offset + 1.5f);
            }

            game.Play(5, Difficulty.Easy);
            MovingPlatform up = game.FindTile<MovingPlatform>();
            game.Warp(up.position.X - 64, 188);
            game.Warp(up.tileBody.Position.X, up.tileBody.Position.Y - 40);
            game.Step(150);
            // The player should rest 28 units above the platform body's Y, compared to 0 decimals.
            Assert.Equal(up.tileBody.Position.Y - 12 - 16, game.Player.playerBody.Position.Y, 0);
            float y = game.Player.playerBody.Position.Y;
            game.Press(Buttons.A);
            game.Step(20);
            // A jump from the rising platform still lifts the player more than 20 units within 20
            // steps.
            Assert.True(game.Player.playerBody.Position.Y < y - 20);
        }

        [Fact]
        public void ARockPlatformRidesRightOnceSteppedOnAndStopsAtAWall()
        {
            game.Play(1, Difficulty.Easy);
            game.Player.godMode = true;
            // Finds the first column from 3 onward, scanning 60 columns, whose row 8 holds a tile;
            // this is the step.
            int step = Enumerable.Range(3, 60).First(x => game.Level.tileGrid[x, 8] != null);
            // A blank 20×20 texture is enough, since only the rock's body is checked. It starts
            // 150 units left of the step column's x (column × 32).
            RockPlatform rock = new RockPlatform(new Texture2D(game.Game.GraphicsDevice, 20, 20), new Vector2(step * 32 - 150, 194), game.Level);
            // Added to objectList so that the level updates it like its own objects.
            game.Level.objectList.Add(rock);
            game.Warp(step * 32 - 150, 140);
            Assert.True(game.StepUntil(() => rock.done, 300));
            // For step column 10 the rock must stop between x 270 and 304, short of the step's x
            // of 320.
            Assert.InRange(rock.objectBody.Position.X, step * 32 - 50, step * 32 - 16);
        }

        [Fact]
        public void AMusicTriggerPlaysItsTrackWhenThePlayerReachesIt()
        {
            game.Play(9, Difficulty.Easy);
            // Reads AudioHandler's static "music" cue by name.
            Cue track0 = (Cue)GameFixture.Get(typeof(AudioHandler), "music");
            Assert.Equal("track0", track0.Name);
            game.Hold(Buttons.DPadRight, 60);
            Assert.Equal("track10", ((Cue)GameFixture.Get(typeof(AudioHandler), "music")).Name);
            // The trigger replaces the cue and disposes the old one.
            Assert.True(track0.IsDisposed);

            // Level two's boss track waits for its boss
            game.Play(2, Difficulty.Easy);
            Assert.Equal("track1", ((Cue)GameFixture.Get(typeof(AudioHandler), "music")).Name);
            // While track1 plays, the level keeps 5 in bossMusicTrack.
            Assert.Equal(5, game.Level.bossMusicTrack);
        }
    }
}
