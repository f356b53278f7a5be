/*
 * Holds one board tile's letter, point value, used flag and X/Y coordinates; DoStuff has an empty
 * body.
 */
namespace ClutterWord
{
    class cGameBoardPiece
    {
        public char Letter { get; set; }
        public int Value { get; set; }
        public bool LetterUsed { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public void DoStuff()
        {
        }
    }
}
