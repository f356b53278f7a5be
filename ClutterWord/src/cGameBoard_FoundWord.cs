/*
 * Holds one found word with its points and validity, plus a display copy fitted to 150 pixels in
 * the Miramonte20 font.
 */
namespace ClutterWord
{
    using GameEngine;
    internal class cGameBoard_FoundWord
    {
        public string Word;

        public string WordFormated
        {
            get
            {
                // The display copy is computed on first read and then reused, so later changes to
                // Word do not refresh it.
                if ((mWordFormated == null) || (mWordFormated.Length == 0))
                {
                    mWordFormated = cGameEngine.FixStringWidth(Global.Fonts.Miramonte20, Word, 150, "...");
                }

                return mWordFormated;
            }
        }

        string mWordFormated;

        public int Points;

        public bool ValidWord;
    }
}
