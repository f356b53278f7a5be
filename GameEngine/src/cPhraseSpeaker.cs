/*
 * Speaks phrases built from a queue of audio cues played one after another, and turns number
 * strings up to 9999 into spoken words. mCurrentIndex holds the state: -2 is idle, -1 means a
 * phrase is being built but has not started, and 0 or more is the index of the cue now playing.
 * The caller calls CreateNewPhrase, then adds sounds or numbers; Update, called regularly, starts
 * the first cue and moves on each time one stops. A new phrase cuts in on a busy speaker only when
 * its priority is strictly higher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;

namespace GameEngine
{
    public class cPhraseSpeaker
    {
        #region defines
        /// <summary>
        /// Declared from lowest to highest, so CreateNewPhrase can compare priorities with
        /// greater-than.
        /// </summary>
        public enum E_PHRASE_PRIORITY
        {
            eppNone,
            eppLow,
            eppMedium,
            eppHigh,
            eppCriticalMustBeSpoken
        }
        #endregion


        #region Declarations




        /// <summary>
        /// Stops the cue now playing and every queued cue after it, then returns to idle. Cues
        /// before mCurrentIndex have already finished, so they are skipped. The list is cleared
        /// too, so a phrase still being built is dropped as well.
        /// </summary>
        public void StopPhrase()
        {
            // stop the cue playing
            if (mCurrentIndex < mSounds.Count() && mCurrentIndex >= 0)
            {
                // When mCurrentIndex is -1 the phrase has not started, so nothing is stopped and
                // its queued cues are simply discarded.
                for (int i = mCurrentIndex; i < mSounds.Count(); i++)
                {
                    cSoundDef sd = mSounds[i];
                    sd.SoundCue.Stop(AudioStopOptions.Immediate);     
                }
            }
            mSounds.Clear();
            mCurrentIndex = -2;

        }


        /// <summary>
        /// Example: while an eppMedium phrase plays, an eppHigh request stops it and is accepted,
        /// but a later eppMedium or eppHigh request is refused. AddSoundToPhrase checks only that
        /// mCurrentIndex is -1, not what this method returned.
        /// </summary>
        public bool CreateNewPhrase(E_PHRASE_PRIORITY NewPhrasePriority)
        {
            bool PhrasePossible = false;

            // if not playing any other sounds
            if (mCurrentIndex == -2)
            {
                // When idle, any priority is accepted, even eppNone; the stored priority only
                // matters while a phrase is building or playing.
                PhrasePossible = true;
                mPhrasePriority = NewPhrasePriority;

                // starts new sound
                mCurrentIndex = -1;
            }
            else // if sounds are playing
            {
                // is new phrase higher priority, if so clear existing phrase and allow new phrase
                if (NewPhrasePriority > mPhrasePriority)
                {
                    // stop the current phrase
                    StopPhrase();

                    // critical, must stop old phrase and start new, therefore must be yes
                    PhrasePossible = true;
                    mPhrasePriority = NewPhrasePriority;

                    // starts new sound
                    mCurrentIndex = -1;
                }
                else
                {
                    // A refused call leaves the current phrase and its priority untouched.
                    PhrasePossible = false;
                }
            }

            return PhrasePossible;
        }

        public void AddSoundToPhrase(string SoundID)
        {
            // Cues are queued only while building; once Update has started playback, and also when
            // idle, adds are ignored.
            if (mCurrentIndex == -1)
            {
                Cue NewCue = GameEngine.cGameEngine.AudioManager.GetCue(SoundID);
                // A null cue is left out, so the phrase plays without it.
                if (NewCue != null)
                {
                    cSoundDef sd = new cSoundDef();
                    sd.SoundCue = NewCue;
                    mSounds.Add(sd);
                }
            }
        }

        public void AddNumberToPhrase(string Number)
        {
            AddNumberToPhrase(Number, cSoundDef.SHOW_TRIGGER.Nobody);
        }

        public void AddNumberToPhrase(string Number, cSoundDef.SHOW_TRIGGER ShowWho)
        {
            // The value must be 0 to 9999: Parse throws on text that is not an integer, a negative
            // value fails the mNumbers lookup, and 10000 or more adds nothing.
            int Num = Int32.Parse(Number);
            if (Num < 21)
            {
                AddSoundToPhrase(mNumbers[Num]);
                
            }

            string DigitA, DigitB, DigitC, DigitD;
            int ia, ib, ic, id;

            if (Num >= 21 && Num < 100)
            {
                // Digits are read by position in the string, so they match Num only when Number
                // has no padding. "47" gives mTens[4] then mNumbers[7], and "30" gives only
                // mTens[3].
                DigitA = Number.Substring(0, 1);
                DigitB = Number.Substring(1, 1);
                ia = int.Parse(DigitA);
                ib = int.Parse(DigitB);

                AddSoundToPhrase(mTens[ia]);
                if (ib > 0)
                    AddSoundToPhrase(mNumbers[ib]);
            }

            if (Num >= 100 && Num < 1000)
            {
                DigitA = Number.Substring(0, 1);
                DigitB = Number.Substring(1, 1);
                DigitC = Number.Substring(2, 1);
                ia = int.Parse(DigitA);
                ib = int.Parse(DigitB);
                ic = int.Parse(DigitC);
                // 119 = "One Hundred and Nineteen"

                AddSoundToPhrase(mNumbers[ia]);
                AddSoundToPhrase("num_hundred_Evvadex");
                // Worked cases: "250" gives two, hundred, and, mTens[5]; "305" gives three,
                // hundred, and, five; "300" stops after hundred.
                if(ib > 0 || ic > 0)
                    AddSoundToPhrase("And_Evvadex");

                // if ib is greater than 0 then add tens
                if (ib > 1)
                    AddSoundToPhrase(mTens[ib]);

                // check for numbers from 10 - 19 if true skip print 0
                if (ib == 1)
                {
                    // ic of 0 to 9 picks mNumbers[10] to mNumbers[19], so "119" uses the single
                    // cue at index 19 rather than ten and nine.
                    AddSoundToPhrase(mNumbers[10 + ic]); // this should get you 19 - 10....
                }
                else
                {
                    if (ic > 0)
                        AddSoundToPhrase(mNumbers[ic]);
                }
            }

            if (Num >= 1000 && Num < 10000)
            {
                DigitA = Number.Substring(0, 1);
                DigitB = Number.Substring(1, 1);
                DigitC = Number.Substring(2, 1);
                DigitD = Number.Substring(3, 1);
                ia = int.Parse(DigitA);
                ib = int.Parse(DigitB);
                ic = int.Parse(DigitC);
                id = int.Parse(DigitD);

                AddSoundToPhrase(mNumbers[ia]);
                AddSoundToPhrase("num_thousand_Evvadex");

                // The hundreds words are added only when that digit is non-zero. "2015" gives two,
                // thousand, and, fifteen, while "1200" gives one, thousand, two, hundred, with no
                // "and".
                if (ib > 0)
                {
                    AddSoundToPhrase(mNumbers[ib]);
                    AddSoundToPhrase("num_hundred_Evvadex");
                }

                if ( (ic > 0) || (id > 0))
                    AddSoundToPhrase("And_Evvadex");

                // if ic is greater than 0 then add tens
                if (ic > 1)
                    AddSoundToPhrase(mTens[ic]);


                // check for numbers from 10 - 19 if true skip print 0
                if (ic == 1)
                {
                    AddSoundToPhrase(mNumbers[10 + id]); // this should get you 19 - 10....
                }
                else
                {
                    if (id > 0)
                        AddSoundToPhrase(mNumbers[id]);
                }
            }

        }

        #endregion



        #region Declarations

        /// <summary>
        /// Indexed by value, 0 to 20, with one cue name per number.
        /// </summary>
        string[] mNumbers = 
        {
            "num_zero_Evvadex",
            "num_one_Evvadex",
            "num_two_Evvadex",
            "num_three_Evvadex",
            "num_four_Evvadex",
            "num_five_Evvadex",
            "num_six_Evvadex",
            "num_seven_Evvadex",
            "num_eight_Evvadex",
            "num_nine_Evvadex",
            "num_ten_Evvadex",
            "num_eleven_Evvadex",
            "num_twelve_Evvadex",
            "num_thirteen_Evvadex",
            "num_fourteen_Evvadex",
            "num_fifteen_Evvadex",
            "num_sixteen_Evvadex",
            "num_seventeen_Evvadex",
            "num_eighteen_Evvadex",
            "num_nineteen_Evvadex",
            "num_twenty_Evvadex"
        };

        /// <summary>
        /// Indexed by tens digit. Slots 0 and 1 are empty because tens digits of 0 and 1 are
        /// handled through mNumbers instead.
        /// </summary>
        string[] mTens =
        {
            "",
            "",
            "num_twenty_Evvadex",
            "num_thirty_Evvadex",
            "num_fourty_Evvadex",
            "num_fifty_Evvadex",
            "num_sixty_Evvadex",
            "num_seventy_Evvadex",
            "num_eighty_Evvadex",
            "num_ninety_Evvadex"
        };


        List<cSoundDef> mSounds = new List<cSoundDef>();

        /// <summary>
        /// Starts at -2 (idle), so the first CreateNewPhrase is always accepted.
        /// </summary>
        int mCurrentIndex = -2;

        E_PHRASE_PRIORITY mPhrasePriority;

        public void Update()
        {
            cSoundDef sd;

            // play the first sound
            if (mCurrentIndex == -1)
            {
                // With nothing queued yet, the index stays at -1, so Update keeps waiting and
                // PlayingPhrase keeps reporting true.
                if (mSounds.Count() > 0)
                {
                    mCurrentIndex = 0;
                    sd = mSounds[mCurrentIndex];
                    if (sd != null)
                    {
                        // play sound
                        sd.SoundCue.Play();
                    }
                }

            }
            else
            {
                if (mCurrentIndex >= 0)
                {

                    // if sound is complete play the next
                    if (mSounds[mCurrentIndex].SoundCue.IsStopped)
                    {
                        // When the last cue has stopped, the index passes the end, the queue is
                        // cleared and the speaker returns to idle, so the next phrase is accepted
                        // at any priority.
                        mCurrentIndex++;
                        if (mCurrentIndex < mSounds.Count())
                        {
                            // play the next sound
                            sd = mSounds[mCurrentIndex];
                            sd.SoundCue.Play();
                        }
                        else
                        {
                            // clear the sound list
                            mSounds.Clear();
                            // set to none sound playing
                            mCurrentIndex = -2;
                        }
                    }
                }
            }

        }




        public bool PlayingPhrase()
        {
            bool Playing = false;
            // True while building, even with no cues, and while playing; false only when idle with
            // an empty queue.
            if (mCurrentIndex >= -1 || mSounds.Count > 0)
                Playing = true;

            return Playing;
        }

        public void PausePhrase()
        {
           // Only the current cue is paused; later queued cues have not started yet.
           if (mCurrentIndex >= 0 && mCurrentIndex < mSounds.Count)
           {
               // pause the current sound
               cSoundDef sd = mSounds[mCurrentIndex];

               if (sd != null)
               {
                   sd.SoundCue.Pause();
               }
           }
        }

        public void ResumePhrase()
        {
            if (mCurrentIndex >= 0 && mCurrentIndex < mSounds.Count)
            {
                // resume the current sound
                cSoundDef sd = mSounds[mCurrentIndex];

                if (sd != null)
                {
                    // Resume is called only on a cue that reports being paused.
                    if (sd.SoundCue.IsPaused)
                    {
                        sd.SoundCue.Resume();
                    }
                }
            }
        }
        #endregion
    }
}
