/*
 * Checks the audio against the sound bank and the options menu, driving the one running game that
 * GameFixture shares. The first test collects cue names in two ways: it scans the game's source
 * for playSoundEffect calls with a literal name, and it turns song enum values and map music codes
 * into "track" names. It then asks the sound bank for each of them. The second test switches the
 * music and sound-effect options from the menu and watches the private music cue and effect list,
 * which it reads by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Badass.Tests
{
    /// <summary>
    /// Every class in the Game collection shares one GameFixture, and xUnit runs them one after
    /// another, so each test starts from whatever state the last one left.
    /// </summary>
    [Collection("Game")]
    public class AudioTests
    {
        readonly GameFixture game;

        public AudioTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void EveryEffectTheCodePlaysAndEveryTrackTheCodeAndTheMapsPlayIsInTheSoundBank()
        {
            // Climbs parent folders until one holds src. At the root, GetDirectoryName returns
            // null and Path.Combine throws, so a tree with no src fails instead of looping.
            string src = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(src, "src")))
                src = Path.GetDirectoryName(src);
            // Only literal word names such as playSoundEffect("jump") match; a name built at run
            // time is not collected.
            List<string> cues = Directory.GetFiles(Path.Combine(src, "src"), "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "playSoundEffect\\(\"(\\w+)\"\\)").Select(m => m.Groups[1].Value)).ToList();
            // Without this guard, a scan that matched nothing would let the effect half of the
            // check pass with nothing in it.
            Assert.Contains("menuSelect", cues);

            // track0, the songs, and the maps' music triggers (4000 on) and instant and boss tracks (7000 to 7010)
            List<int> tracks = new List<int> { 0 };
            tracks.AddRange(Enum.GetValues(typeof(songs)).Cast<int>());
            // The relative Content path works because the fixture set the current directory to the
            // test binaries. The % 1000 turns a code into its track: 4012 gives 12, 7010 gives 10.
            foreach (string map in Directory.GetFiles("Content/Maps", "map*.TXT"))
                foreach (Match code in Regex.Matches(File.ReadAllText(map), "\\b(40[0-2]\\d|70(0\\d|10))\\b"))
                    tracks.Add(int.Parse(code.Value) % 1000);
            Assert.Contains(10, tracks);
            cues.AddRange(tracks.Select(t => "track" + t));

            SoundBank soundBank = (SoundBank)GameFixture.Get(typeof(AudioHandler), "soundBank");
            // Distinct checks each cue once, even when many calls or maps name it.
            foreach (string cue in cues.Distinct())
                Assert.Equal(cue, soundBank.GetCue(cue).Name);
        }

        [Fact]
        public void TheMusicAndSoundEffectsOptionsSilenceTheMusicAndTheEffects()
        {
            game.MainMenu();
            Assert.True(Music.IsPlaying);
            game.Options(2);
            Assert.False(SaveHandler.saveData.isMusicOn);
            // Music is paused, not stopped, so the next A on the same option resumes the same cue.
            Assert.True(Music.IsPaused);
            game.Press(Buttons.A);
            Assert.True(Music.IsPlaying && !Music.IsPaused);

            List<Cue> effects = (List<Cue>)GameFixture.Get(typeof(AudioHandler), "soundEffects");
            game.Press(Buttons.DPadDown);
            game.Press(Buttons.A);
            Assert.False(SaveHandler.saveData.isSoundEffectsOn);
            // With effects off, the call must add nothing to the live list.
            int playing = effects.Count;
            AudioHandler.playSoundEffect("jump");
            Assert.Equal(playing, effects.Count);
            game.Press(Buttons.A);
            playing = effects.Count;
            AudioHandler.playSoundEffect("jump");
            Assert.Equal(playing + 1, effects.Count);

            // Effects that end in the same tick are all let go in it
            AudioHandler.playSoundEffect("jump");
            // Stops every live cue at once so that the single update below has to remove all of
            // them together.
            effects.ForEach(effect => effect.Stop(AudioStopOptions.Immediate));
            game.Step();
            Assert.Empty(effects);
            game.Press(Buttons.B);
        }

        Cue Music
        {
            get { return (Cue)GameFixture.Get(typeof(AudioHandler), "music"); }
        }
    }
}
