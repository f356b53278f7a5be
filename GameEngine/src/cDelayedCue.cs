/*
 * Holds a cue name together with a start time, both freely readable and writable.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    class cDelayedCue
    {
        TimeSpan mStartTime;
        string mCueName;

        public TimeSpan StartTime { get { return mStartTime; } set { mStartTime = value; } }
        public string CueName { get { return mCueName; } set { mCueName = value; } }

    }
}
