/*
 * Loops background music by alternating the "smooth" and "smooth_fill" cues from the engine's
 * audio manager. PlayMusic starts a cue and sets mPlaying. Update, called regularly, starts the
 * other cue each time the current one has stopped. StopMusic clears mPlaying so that Update stops
 * switching. The pause, resume and playing checks all act on whichever cue is current.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio; 
namespace GameEngine
{
    // Music class which is used for MusicCues

    public class cMusicPlayer
    {
        Dictionary<string, List<string>> mMusic =
            new Dictionary<string, List<string>>();

        Cue mSound = null;
        bool mPlaying = false;
        public cMusicPlayer()
        {

        }

        public void StopMusic()
        {
            if (mSound != null)
            {
                // AsAuthored lets the cue end as it was authored, unlike the immediate stop in
                // PlayMusic; mSound is then dropped.
                mSound.Stop(AudioStopOptions.AsAuthored);
                mSound = null;
            }
            mPlaying = false;
        }

        /// <summary>
        /// MusicGroup is not read; this always starts "smooth", cutting off any track already
        /// playing. mPlaying makes Update keep the music going.
        /// </summary>
        public bool PlayMusic(string MusicGroup)
        {
            bool Success = false;

            if (mSound != null)
            {
                mSound.Stop(AudioStopOptions.Immediate);
            }
            mSound = cGameEngine.AudioManager.GetCue("smooth");
            mSound.Play();
            mPlaying = true;
            Success = true;
            
            return Success;
        }

        public void Update()
        {
            // if playing, restart a new track
            if (mPlaying)
            {
                // mPlaying only becomes true after PlayMusic has set mSound, so mSound is not null
                // here. After "smooth" ends, "smooth_fill" plays; after any other cue, "smooth"
                // plays again.
                if (mSound.IsStopped)
                {
                    if(mSound.Name == "smooth")
                    {
                    mSound = cGameEngine.AudioManager.GetCue("smooth_fill");
                    mSound.Play();
                    }
                    else
                    {
                        mSound = cGameEngine.AudioManager.GetCue("smooth");
                        mSound.Play();
                    }
                }
            }
            else
            {
                // if mSound is not null, stop the playing track
                if (mSound != null)
                {
                    mSound.Stop(AudioStopOptions.AsAuthored);
                }
            }

        }
        public bool PlayingMusic()
        {
            bool Playing = false;
            // A null mSound, as before PlayMusic or after StopMusic, reports false.
            if (mSound != null && mSound.IsPlaying)
               Playing = true;

            return Playing;
        }

        public void PauseMusic()
        {
            if (mSound != null)
            {
                mSound.Pause();
            }
        }

        public void ResumeMusic()
        {
            if (mSound != null)
            {
                mSound.Resume();
            }
        }
    }
}
