#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace GameEngine
{
    /// <summary>
    /// Pairs a sound cue with an optional visual trigger.
    /// </summary>
    public class cSoundDef
    {
        // used for effects that trigger visual changes such as "show" the
        // thing with the specified showname in the carousel
        public enum SHOW_TRIGGER { Nobody, ShowJohnny }; 

        public Cue SoundCue;
    }
}
