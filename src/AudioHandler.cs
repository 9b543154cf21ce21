/*
 * Plays the game's music and sound effects through XACT. Its fields and entry points are static,
 * so level objects can call playImmediately and playSoundEffect without a reference to the
 * component, but only after LoadContent has created the engine, banks and effect list.
 * playImmediately only swaps the music cue. Update starts the new cue on a later frame, because a
 * fresh cue is neither playing nor paused. Update also pauses or resumes music from the save
 * settings, the system guide and media-player control, and disposes finished effect cues.
 */
#region Using Statements
using System.Collections.Generic;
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
    public class AudioHandler : Microsoft.Xna.Framework.DrawableGameComponent
    {
        private static AudioEngine audioEngine;
        private static SoundBank soundBank;
        private static WaveBank waveBank;

        private static bool playNow;

        private static List<Cue> soundEffects;
        private static Cue music;

        private bool lostControl;
        private bool musicOff;

        private static string currentTrack;

        public AudioHandler(Game game)
            : base(game) { }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            audioEngine = new AudioEngine("Content/Audio/badassAudio.xgs");
            waveBank = new WaveBank(audioEngine, "Content/Audio/Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content/Audio/Sound bank.xsb");
            soundEffects = new List<Cue>();
            
            // A music cue exists from here on, so Update and stopImmediately can use it before any
            // track switch; with music off it is never started, because Update checks isMusicOn.
            music = soundBank.GetCue("track0");
            
            if (SaveHandler.saveData.isMusicOn)
                playImmediately(0);
            else musicOff = true;

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            // Pauses while the guide is open, the music option is off, or the user's own media has
            // control; the IsPaused test stops Pause being called again every frame.
            if (!music.IsPaused && (Guide.IsVisible || !SaveHandler.saveData.isMusicOn || MediaPlayer.GameHasControl == false))
            {
                music.Pause();
            }

            if (music.IsPaused || music.IsPlaying == false)
                if (Guide.IsVisible == false && SaveHandler.saveData.isMusicOn && MediaPlayer.GameHasControl == true)
                {
                    if (music.IsPaused)
                        music.Resume();
                    else music.Play();
                }

            // Finished effect cues are disposed and dropped; i-- keeps the loop on the element
            // that RemoveAt shifted into slot i.
            for (int i = 0; i < soundEffects.Count; i++)
            {
                if (soundEffects[i].IsPlaying == false)
                {
                    soundEffects[i].Dispose();
                    soundEffects.RemoveAt(i);
                    i--;
                }
            }

            // The XACT engine needs this call every frame to advance its cues.
            audioEngine.Update();

            base.Update(gameTime);
        }

        public static void stopImmediately()
        {
            music.Stop(AudioStopOptions.Immediate);
        }

        public static void playImmediately(int song)
        {
            stopImmediately();
            music.Dispose();
            // Cue names are "track" plus the number, so song 2 selects track2.
            music = soundBank.GetCue("track" + song);
            currentTrack = "track" + song;

        }


        public static void playSoundEffect(string audioString)
        {
            if (SaveHandler.saveData.isSoundEffectsOn)
            {
                soundEffects.Add(soundBank.GetCue(audioString));
                soundEffects[soundEffects.Count - 1].Play();
            }
        }
    }

    /// <summary>
    /// Music tracks, played as the cues "track" + number.
    /// </summary>
    enum songs
    {
        /// <summary>
        /// Cast to int for playImmediately; Boss1 = 5 selects cue track5.
        /// </summary>
        World1_2 = 1,
        World3_4 = 2,
        Boss1 = 5,
        Boss2 = 6
    }
}
