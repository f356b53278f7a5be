/*
 * Holds one 5 by 5 letter grid built from a 25-character string and tracks the letters that the
 * player or a word search has traced. It draws the grid, the traced path with arrows, and the
 * cursor. The traced path lives in mWordFound in order, and every piece put on it is first marked
 * LetterUsed so it cannot be taken twice; UnselectLetter, ResetGameBoardAfterFlash and FindWord's
 * backtracking each unmark and drop pieces together. Update is meant to run once per frame: it
 * counts down a flash started by ResetGameBoard, clears the path when the count ends, and moves
 * the cursor and selects letters from gamepad input. AddFoundWord records a finished word, scores
 * it and, in multiplayer, sends it with the time since the board was created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GameEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

// Board will be 5 x 5
// Start letter at 0,0 and ending with 4,4

namespace ClutterWord
{
	class cGameBoard
	{
		/// <summary>
		/// Chooses which selection texture Draw uses for path letters while the flash state is On;
		/// None always gives the plain highlight.
		/// </summary>
		public enum FLASH_TYPE
		{
			None,
			ValidWord,
			InvalidWord
		}
        public enum FLASH_STATE
        {
            On,
            Off
        }

        /// <summary>
        /// Indexed [column, row], that is [x, y], as CreateBoard fills it; each piece also stores
        /// its own X and Y.
        /// </summary>
        private cGameBoardPiece[,] GameBoardArray = new cGameBoardPiece[5,5];
        private cGameBoardPiece[,] GameBoardArrayFailedWord = new cGameBoardPiece[5, 5];
        private cGameBoardPiece[,] GameBoardArrayValidWord = new cGameBoardPiece[5, 5];

		/// <summary>
		/// Flash countdown: ResetGameBoard starts it, Update decrements mFlashTime each frame and
		/// toggles mFlashState, and Draw reads both.
		/// </summary>
		private cGameBoard.FLASH_TYPE mFlashType = cGameBoard.FLASH_TYPE.None;
        private cGameBoard.FLASH_STATE mFlashState = cGameBoard.FLASH_STATE.On;
		private int mFlashTime = 0;
		cStateMachine mSM = new cStateMachine();

        /// <summary>
        /// A cell's letter is chosen by a random position in this string, so a letter repeated more
        /// times is drawn more often.
        /// </summary>
        private static string LetterChance =
          "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA" +
          "BBBBBBBBBB" +
          "CCCCCCCCCCCCCCCCCCCCCCC" +
          "DDDDDDDDDDDDDDDDD" +
          "EEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEEE" +
          "FFFFFFFFF" +
          "GGGGGGGGGGGG" +
          "HHHHHHHHHHHHHHH" +
          "IIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIJ" +
          "KKKKK" +
          "LLLLLLLLLLLLLLLLLLLLLLLLLLL" +
          "MMMMMMMMMMMMMMM" +
          "NNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN" +
          "OOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO" +
          "PPPPPPPPPPPPPPPPQ" +
          "RRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRR" +
          "SSSSSSSSSSSSSSSSSSSSSSSSSSSSS" +
          "TTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTT" +
          "UUUUUUUUUUUUUUUUUU" +
          "VVVVVWWWWWW" +
          "X" +
          "YYYYYYYYY" +
          "Z"
        ;

        /// <summary>
        /// The 25-letter upper-case string the grid was built from, read row by row; the host sends
        /// it to peers that request the board.
        /// </summary>
        public string GameBoard { get; set; }
        /// <summary>
        /// Screen pixel origin of the top-left cell; Draw offsets every cell from here.
        /// </summary>
        public int GameBoardX { get; set; }
        public int GameBoardY { get; set; }

		public bool ShowCursor
		{
			get
			{
				return this.mShowCursor;
			}
			set
			{
				this.mShowCursor = value;
			}
		}
        public TimeSpan GameStartTime
        {
            get
            {
                return this.mGameStartTime;
            }
        }

		/// <summary>
		/// Rebuilds the traced word in path order into one reused StringBuilder, so the next read
		/// overwrites what an earlier caller holds; call ToString to keep it.
		/// </summary>
		public StringBuilder FoundWord
		{
			get
			{
				this.mSB.Remove(0, this.mSB.Length);
				for (int i = 0; i < this.mWordFound.Count; i++)
				{
					this.mSB.Append(this.mWordFound[i].Letter);
				}
				return this.mSB;
			}
		}

        public bool PlayerControled
        {
            get { return this.mPlayerControlled; }
            set { this.mPlayerControlled = value; }
        }

        /// <summary>
        /// Every word submitted on this board, valid or not, in the order AddFoundWord received
        /// them; replayed to peers that request the board.
        /// </summary>
        public List<cGameBoard_FoundWord> FoundWords = new List<cGameBoard_FoundWord>();

        /// <summary>
        /// The current path, first letter first; Draw takes arrow directions from its order and the
        /// A button checks adjacency against its last entry.
        /// </summary>
        private List<cGameBoardPiece> mWordFound = new List<cGameBoardPiece>();

        /// <summary>
        /// Builds a random 25-character string with one independent draw from LetterChance per
        /// cell, in the layout CreateBoard reads.
        /// </summary>
        public static string GenerateGameBoard()
        {
            string GB = "";
            int LetterPos = 0;

            for (int row = 0; row < 25; row++)
            {
                LetterPos = cGameEngine.RandomNum(0, (cGameBoard.LetterChance.Length - 1));
                string Letter = cGameBoard.LetterChance.Substring(LetterPos, 1);
                GB = GB + Letter;
            }

            return GB;
        }

		/// <summary>
		/// Leaves the grid empty; only the string constructor fills it.
		/// </summary>
		public cGameBoard()
		{
			mSB.EnsureCapacity(25);
		}

		public cGameBoard(ref string GB)
		{
			CreateBoard(ref GB);
			mSB.EnsureCapacity(25);
		}

		/// <summary>
		/// Fills the grid row by row: character pos = row * 5 + col goes to cell [col, row], so pos
		/// 6 lands at column 1, row 1. Each piece gets a random Value from RandomNum(1, 5). The
		/// caller's string is replaced by its upper-case form before the length check; with any
		/// length other than 25 the method returns and leaves GameBoard, the grid and the start
		/// time unset.
		/// </summary>
		void CreateBoard(ref string GB)
        {
            int pos = 0;
            GB = GB.ToUpper();

            if (GB.Length != 25)
            {
                return;
            }

            GameBoard = GB;

            cGameBoardPiece Piece;

            for (int row = 0; row < 5; row++)
            {
                for (int col = 0; col < 5; col++)
                {
                    Piece = new cGameBoardPiece();
                    Piece.Letter = GB.Substring(pos, 1).ToCharArray()[0];
                    Piece.LetterUsed = false;
                    Piece.Value = cGameEngine.RandomNum(1, 5);
                    Piece.X = col;
                    Piece.Y = row;

                    GameBoardArray[col, row] = Piece;
                    pos++;
                }
            }

            // AddFoundWord reports each word's time relative to this moment.
            mGameStartTime = cGameEngine.CurrentGameTimeUnPaused;
        }

		TimeSpan mGameStartTime = TimeSpan.Zero;

        public void FlashSelectedPiecesAndResetGameBoard(FLASH_TYPE FlashType)
        {

        }

        /// <summary>
        /// Clears the path at once, with no flash.
        /// </summary>
        public void ResetGameBoard()
        {
			ResetGameBoard(FLASH_TYPE.None);
        }

        /// <summary>
        /// With a flash type and a non-empty path this only starts the flash and returns: the path
        /// and its marks stay visible until Update counts mFlashTime down to 0 and calls
        /// ResetGameBoardAfterFlash. Otherwise any flash is cancelled and the path is cleared now.
        /// </summary>
        public void ResetGameBoard(FLASH_TYPE FlashType)
		{
			if (FlashType != FLASH_TYPE.None && this.mWordFound.Count() > 0)
			{
				// Update decrements before testing, so 11 gives five frames On (10 to 6), five Off
				// (5 to 1) and the reset on the frame the count reaches 0.
				this.mFlashTime = 11;
				this.mFlashType = FlashType;
				this.mFlashState = FLASH_STATE.On;
				return;
			}
			this.mFlashTime = 0;
            this.mFlashType = FLASH_TYPE.None;
            this.mFlashState = FLASH_STATE.Off;
			ResetGameBoardAfterFlash();
		}

        /// <summary>
        /// Empties the path and unmarks all 25 pieces. mFlashType keeps its value, but Draw uses
        /// the plain highlight while mFlashState is Off.
        /// </summary>
        void ResetGameBoardAfterFlash()
        {
            int col = 0;
            int row = 0;

            mWordFound.Clear();

            for (row = 0; row < 5; row++)
            {
                for (col = 0; col < 5; col++)
                {
                    cGameBoardPiece Piece = GameBoardArray[col, row];
                    Piece.LetterUsed = false;
                }
            }
    	}

        /// <summary>
        /// Looks for Word as a chain of adjacent cells, diagonals included, using no cell twice,
        /// after dropping any current path and flash. Start cells are tried row by row from the top
        /// left, and the first complete chain wins. On success mWordFound holds that chain with its
        /// pieces marked; on failure the path is empty. Letters compare exactly against the
        /// upper-case board, so Word must be upper case to match; an empty Word returns false and a
        /// null one throws.
        /// </summary>
        public bool FindWord(string Word)
        {
            bool WordFound = false;
            int x = 0;
            int y = 0;

            if (Word.Length == 0)
            {
                return WordFound;
            }


            cGameBoardPiece Piece;

            char Letter = Word.Substring(0, 1).ToCharArray()[0];

            // Clearing first stops earlier selections from blocking cells the search needs.
            this.ResetGameBoard();

            for (y = 0; y < 5; y++)
            {
                for (x = 0; x < 5; x++)
                {
                    Piece = this.GameBoardArray[x, y];
                    if ((Piece.Letter == Letter) && (Piece.LetterUsed == false))
                    {
                        Piece.LetterUsed = true;
                        mWordFound.Add(Piece);

                        // The search continues from letter index 1; a one-letter word succeeds at
                        // once because SubFindWord sees the index reach the length.
                        WordFound = SubFindWord(ref Word, 1, Piece);

                        if (WordFound == true)
                        {
                            // This exits only the column loop; the check after it exits the row
                            // loop.
                            break;
                        }

                        // On failure SubFindWord has already trimmed the path back to this start
                        // piece, so only that piece is unmarked before the next start cell is
                        // tried.
                        mWordFound.ForEach(
                            delegate(cGameBoardPiece WF)
                            {
                                WF.LetterUsed = false;
                            });

                       this.mWordFound.Clear();

                    }
                }
                if (WordFound == true)
                {
                    break;
                }
            }

            if (WordFound == false)
            {
                mWordFound.ForEach(
                    delegate(cGameBoardPiece WF)
                    {
                        WF.LetterUsed = false;
                    });

               this.mWordFound.Clear();
            }

            return WordFound;
        }

        /// <summary>
        /// Depth-first search from LastPiece over its 8 neighbours; a dead end unmarks and drops
        /// everything it added past NumOfLettersFound, so the caller's path stays intact.
        /// </summary>
        private bool SubFindWord(ref string Word, int LetterNumber, cGameBoardPiece LastPiece)
		{
			bool WordFound = false;
			int x = 0;
			int y = 0;
			// Base case: every letter is placed. For "CAT", the call with LetterNumber 3 returns
			// true once C, A and T are on the path.
			if (LetterNumber >= Word.Length)
			{
				WordFound = true;
				return WordFound;
			}
			cGameBoardPiece Piece;
			int NumOfLettersFound = this.mWordFound.Count();
			char Letter = Word.Substring(LetterNumber, 1).ToCharArray()[0];
			// Offsets -1 to 1 on both axes visit the 8 neighbours and the piece itself; the piece
			// itself is already marked used, so it never matches. Cells outside 0 to 4 fail the
			// bounds checks.
			for (int RowOffset = -1; RowOffset < 2; RowOffset++)
			{
				y = LastPiece.Y + RowOffset;
				if (y >= 0 && y <= 4)
				{
					for (int ColOffset = -1; ColOffset < 2; ColOffset++)
					{
						x = LastPiece.X + ColOffset;
						if (x >= 0 && x <= 4)
						{
							Piece = this.GameBoardArray[x, y];
							if (Piece.Letter == Letter && Piece.LetterUsed == false)
							{
                                Piece.LetterUsed = true;
								this.mWordFound.Add(Piece);

                                WordFound = this.SubFindWord(ref Word, LetterNumber + 1, Piece);

								if (WordFound == true)
								{
									// Leaves the path and marks in place for the caller; the check
									// after the column loop exits the row loop as well.
									break;
								}

								for (int i = NumOfLettersFound; i < this.mWordFound.Count(); i++)
								{
									Piece = this.mWordFound[i];
                                    Piece.LetterUsed = false;
								}
								this.mWordFound.RemoveRange(NumOfLettersFound, this.mWordFound.Count() - NumOfLettersFound);
							}
						}
					}
					if (WordFound == true)
					{
						break;
					}
				}
			}
			return WordFound;
		}

        /// <summary>
        /// Update passes only cursor values clamped to 0 to 4; other values would throw on the
        /// array access.
        /// </summary>
        void SelectLetter(int X, int Y)
        {
            cGameBoardPiece Piece = GameBoardArray[X, Y];
            SelectLetter(Piece);
        }

        /// <summary>
        /// A piece already on the path is ignored without any signal.
        /// </summary>
        void SelectLetter(cGameBoardPiece Piece)
        {
            if (Piece.LetterUsed == false)
            {
                Piece.LetterUsed = true;
                this.mWordFound.Add(Piece);
            }
            return;
        }

        /// <summary>
        /// Steps the path back by one letter and unmarks it; an empty path is left as is.
        /// </summary>
        public void UnselectLetter()
        {
            if (this.mWordFound.Count > 0)
            {
                cGameBoardPiece Piece = this.mWordFound[this.mWordFound.Count - 1];
                Piece.LetterUsed = false;
                this.mWordFound.RemoveAt(this.mWordFound.Count - 1);
                return;
            }
        }

        /// <summary>
        /// The flash countdown runs first and may clear the path on the frame mFlashTime reaches 0.
        /// After that the count keeps falling below zero with no effect until ResetGameBoard sets
        /// it again.
        /// </summary>
        public void Update()
        {
			this.mFlashTime--;

			if (this.mFlashTime > 0)
			{
                if (this.mFlashTime > 15)
                {
                    mFlashState = FLASH_STATE.On;
                }
                else if (this.mFlashTime <= 15 && this.mFlashTime > 10)
                {
                    mFlashState = FLASH_STATE.Off;
                }
                else if (this.mFlashTime > 5)
                {
                    mFlashState = FLASH_STATE.On;
                }
                else
                {
                    mFlashState = FLASH_STATE.Off;
				}
            }
            else if (this.mFlashTime == 0)
            {
                this.ResetGameBoardAfterFlash();
            }
            // Cursor movement and selection are read only while the board is player controlled.
            if (mPlayerControlled)
            {
                if (cGameEngine.InputManager.ThumbstickLeftJustPressedRight[(int)Global.PlayerIndexActive] ||
                   cGameEngine.InputManager.DPadJustPressedRight[(int)Global.PlayerIndexActive])
                {
                    // The cursor is clamped to 0 to 4, and the move sound plays only when it
                    // actually moved: at mSelectedX 4, pressing right gives 5, which is clamped
                    // back to 4 with no sound.
                    mSelectedX++;
                    if (mSelectedX > 4)
                    {
                        mSelectedX = 4;
                    }
                    else
                    {
                        cGameEngine.AudioManager.PlayQuick("curser_move");
                    }
                }

                if (cGameEngine.InputManager.ThumbstickLeftJustPressedLeft[(int)Global.PlayerIndexActive] ||
                    cGameEngine.InputManager.DPadJustPressedLeft[(int)Global.PlayerIndexActive])
                {
                    mSelectedX--;
                    if (mSelectedX < 0)
                    {
                        mSelectedX = 0;
                    }
                    else
                    {
                        cGameEngine.AudioManager.PlayQuick("curser_move");
                    }
                }

                if (cGameEngine.InputManager.ThumbstickLeftJustPressedDown[(int)Global.PlayerIndexActive] ||
                    cGameEngine.InputManager.DPadJustPressedDown[(int)Global.PlayerIndexActive])
                {
                    mSelectedY++;
                    if (mSelectedY > 4)
                    {
                        mSelectedY = 4;
                    }
                    else
                    {
                        cGameEngine.AudioManager.PlayQuick("curser_move");
                    }
                }

                if (cGameEngine.InputManager.ThumbstickLeftJustPressedUp[(int)Global.PlayerIndexActive] ||
                    cGameEngine.InputManager.DPadJustPressedUp[(int)Global.PlayerIndexActive])
                {
                    mSelectedY--;
                    if (mSelectedY < 0)
                    {
                        mSelectedY = 0;
                    }
                    else
                    {
                        cGameEngine.AudioManager.PlayQuick("curser_move");
                    }
                }

                if (cGameEngine.InputManager.ButtonJustPressedA[(int)Global.PlayerIndexActive])
                {
                    // Make sure that this position is a valid place to put the cursor. If it is adjacent to the last selected letter.

                    if (mWordFound.Count > 0)
                    {
                        int Pos = mWordFound.Count - 1;
                        cGameBoardPiece Piece = mWordFound[Pos];

                        // Adjacency means both differences are at most 1: from (2,2), cells (1,1)
                        // to (3,3) pass and (4,2) does not. The last letter itself also passes,
                        // but SelectLetter ignores it because it is already used.
                        int xDiff = mSelectedX - Piece.X;
                        int yDiff = mSelectedY - Piece.Y;

                        if (Math.Abs(xDiff) <= 1 && Math.Abs(yDiff) <= 1)
                        {
                            SelectLetter(mSelectedX, mSelectedY);
                        }
                    }
                    else
                    {
                        SelectLetter(mSelectedX, mSelectedY);
                    }
                    // This sound plays on every A press, whether or not a letter was added.
                    cGameEngine.AudioManager.PlayQuick("letter_selected");
                }
            }
        }

		bool mPlayerControlled = true;
		/// <summary>
		/// The cursor starts at the centre cell (2, 2).
		/// </summary>
		int mSelectedX = 2;
		int mSelectedY = 2;

		/// <summary>
		/// Appends the word to FoundWords, then records it in cPlayerScore under the signed-in
		/// gamertag, as valid with its points or as invalid. Outside single player it is also sent
		/// with the time elapsed since mGameStartTime.
		/// </summary>
		public void AddFoundWord(cGameBoard_FoundWord FoundWord)
        {
            FoundWords.Add(FoundWord);

            if (FoundWord.ValidWord)
            {
                cPlayerScore.PlayerAddWordValid(Global.SIG.Gamertag, ref FoundWord.Word, FoundWord.Points);
            }
            else
            {
                cPlayerScore.PlayerAddWordInvalid(Global.SIG.Gamertag, ref FoundWord.Word);
            }

            if (!Global.SinglePlayer)
            {
                cPacketSender.SendWordFound(cGameEngine.CurrentGameTimeUnPaused - mGameStartTime, FoundWord);
            }

        }

        StringBuilder mSB = new StringBuilder();
        bool mShowCursor = true;
		/// <summary>
		/// Draws in four passes: unused letters in the normal texture, path letters in a highlight
		/// or flash texture, arrows between path letters, and the cursor frame. With ShowCursor
		/// false it stops after the first pass, so path letters, which that pass skips, are not
		/// drawn at all.
		/// </summary>
		public void Draw()
		{
			int x = 0;
			int y = 0;
			for (int row = 0; row < 5; row++)
			{
				for (int col = 0; col < 5; col++)
				{
					cGameBoardPiece Piece = this.GameBoardArray[col, row];
					if (Piece.LetterUsed == false)
					{
                        // Each cell is LETTER_SIZE pixels square from the board origin.
                        x = GameBoardX + Piece.X * Global.LETTER_SIZE;
                        y = GameBoardY + Piece.Y * Global.LETTER_SIZE;

						cGameEngine.SpriteBatch.Draw(Global.GameGraphics.Letters, new Vector2(x, y), Global.LetterRects[Piece.Letter], Color.White);
					}
				}
			}
			
            if (this.mShowCursor == false)
			{
				return;
			}
			int xPrevCell = -1;
			int yPrevCell = -1;
			int xPrev = -1;
			int yPrev = -1;
			int xMid = 0;
			int yMid = 0;
			int arrowRot = -1;
			foreach (cGameBoardPiece Piece in this.mWordFound)
            {
                x = GameBoardX + Piece.X * Global.LETTER_SIZE;
                y = GameBoardY + Piece.Y * Global.LETTER_SIZE;

				// During a flash this alternates every five frames between the valid or invalid
				// texture (On) and the plain highlight (Off).
				if (mFlashType == FLASH_TYPE.None || mFlashState == FLASH_STATE.Off)
                {
                    cGameEngine.SpriteBatch.Draw(Global.GameGraphics.LettersHighlighted, new Vector2(x, y), Global.LetterRects[Piece.Letter], Color.White);
                }
                else if (mFlashType == FLASH_TYPE.ValidWord)
                {
                    cGameEngine.SpriteBatch.Draw(Global.GameGraphics.LettersValidSelection, new Vector2(x, y), Global.LetterRects[Piece.Letter], Color.White);
                }
                else if (mFlashType == FLASH_TYPE.InvalidWord)
                {
                    cGameEngine.SpriteBatch.Draw(Global.GameGraphics.LettersInvalidSelection, new Vector2(x, y), Global.LetterRects[Piece.Letter], Color.White);
                }
			}
			// Draws an arrow between consecutive traced letters; xPrevCell and yPrevCell hold the
			// previous piece's cell, and -1 means there is none yet, so the first letter gets no arrow.
			foreach (cGameBoardPiece Piece in this.mWordFound)
			{
				arrowRot = -1;
                x = GameBoardX + Piece.X * Global.LETTER_SIZE;
                y = GameBoardY + Piece.Y * Global.LETTER_SIZE;
				// Screen y grows with the row, so Piece.Y < yPrevCell means the path moves up.
				// arrowRot numbers the eight directions clockwise from up (0 up, 2 right, 4 down,
				// 6 left, odd numbers for the diagonals) and picks Arrows[arrowRot]. Each arrow is
				// a 40 by 40 box placed relative to the previous letter's pixel corner (xPrev,
				// yPrev).
				if (Piece.X == xPrevCell && Piece.Y < yPrevCell && xPrevCell > -1)
				{
					xMid = xPrev + 20;
					yMid = yPrev - 20;
					arrowRot = 0;
				}
				if (Piece.X > xPrevCell && Piece.Y < yPrevCell && xPrevCell > -1)
				{
					xMid = xPrev + 63;
					yMid = yPrev - 20;
					arrowRot = 1;
				}
				if (Piece.X > xPrevCell && Piece.Y == yPrevCell && xPrevCell > -1)
				{
					xMid = xPrev + 63;
					yMid = yPrev + 20;
					arrowRot = 2;
				}
				if (Piece.X > xPrevCell && Piece.Y > yPrevCell && xPrevCell > -1)
				{
					xMid = xPrev + 63;
					yMid = yPrev + 63;
					arrowRot = 3;
				}
				if (Piece.X == xPrevCell && Piece.Y > yPrevCell && xPrevCell > -1)
				{
					xMid = xPrev + 20;
					yMid = yPrev + 63;
					arrowRot = 4;
				}
				if (Piece.X < xPrevCell && Piece.Y > yPrevCell && xPrevCell > -1)
				{
					xMid = xPrev - 20;
					yMid = yPrev + 63;
					arrowRot = 5;
				}
				if (Piece.X < xPrevCell && Piece.Y == yPrevCell && xPrevCell > -1)
				{
					xMid = xPrev - 23;
					yMid = yPrev + 20;
					arrowRot = 6;
				}
				if (Piece.X < xPrevCell && Piece.Y < yPrevCell && xPrevCell > -1)
				{
					xMid = xPrev - 20;
					yMid = yPrev - 20;
					arrowRot = 7;
				}
				// xMid and yMid were already computed from the old values, so updating the
				// previous cell here does not move this arrow.
				xPrevCell = Piece.X;
				yPrevCell = Piece.Y;
				xPrev = x;
				yPrev = y;
                if (arrowRot > -1)
                {
                    cGameEngine.SpriteBatch.Draw(Global.GameGraphics.Arrows[arrowRot], new Rectangle(xMid, yMid, 40, 40), Color.White);
                }
			}

            {
                // Draws the LetterHighlight frame at the cursor cell, over whatever letter is
                // there.
                cGameBoardPiece Piece = this.GameBoardArray[this.mSelectedX, this.mSelectedY];
                x = GameBoardX + Piece.X * Global.LETTER_SIZE;
                y = GameBoardY + Piece.Y * Global.LETTER_SIZE;

                cGameEngine.SpriteBatch.Draw(Global.GameGraphics.LetterHighlight, new Vector2(x, y), Color.White);
			}
		}

	}
}
