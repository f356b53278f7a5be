/*
 * Plain value holders shared across the game: textures for board letters in their normal,
 * highlighted and selection states, direction arrows, one music option and one font.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ClutterWord
{
	public struct GAME_GRAPHICS
	{
        public Texture2D LetterHighlight;
        public Texture2D Letters;
        public Texture2D LettersHighlighted;
        public Texture2D LettersValidSelection;
        public Texture2D LettersInvalidSelection;
		/// <summary>
		/// Indexed by the direction number 0 to 7 that cGameBoard.Draw computes, clockwise from up.
		/// </summary>
		public Texture2D[] Arrows;
	}



	public struct GAME_OPTIONS
	{
		public bool PlayMusic;
    }

    public struct GAME_FONTS
    {
        public SpriteFont Miramonte20;
    }

}
