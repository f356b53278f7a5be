/*
 * Turns polled keyboard and gamepad state into per-frame "just pressed" edges and raw analog
 * values for four pads, and switches pad vibration off after a set time. Update is meant to run
 * once per frame: it clears the menu flags, sends keyboard down and up edges to the registered
 * hooks, compares each pad's buttons, D-pad, shoulders and left stick with what the previous
 * Update stored, then saves the current state and ticks each pad's vibration timer. The public
 * flags and arrays hold only until the next Update, and a vibration started at any time is stopped
 * by a later Update.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.Input;
#endregion

namespace GameEngine
{
	public class cInputManager
	{
		/// <summary>
		/// Tracks one pad's running vibration: StartVibration turns the motors on at once and
		/// records when, and Update turns them off once the requested span has passed on the
		/// unpaused game clock.
		/// </summary>
		private class cVibrateController
		{
			private TimeSpan mStartTime;
			private TimeSpan mHowLong;
			private PlayerIndex mPlayerIndex;

			public void StartVibration( PlayerIndex PIndex, TimeSpan HowLong, float LowFreq, float HighFreq )
			{
				// The unpaused clock is used so that time spent paused still counts toward the
				// vibration length.
				mStartTime = cGameEngine.CurrentGameTimeUnPaused;
				mPlayerIndex = PIndex;
				mHowLong = HowLong;
				mHighFreq = HighFreq;
				mLowFreq = LowFreq;
				GamePad.SetVibration( mPlayerIndex, mLowFreq, mHighFreq );
			}

			private float mHighFreq = 0.0f;
			private float mLowFreq = 0.0f;
			private bool mDone = false;

			public bool Done
			{
				get
				{
					return mDone;
				}
			}

		    public void Update()
			{
				// Once both strengths are back to zero, this does nothing, so a finished vibration
				// is not sent to the pad again every frame. mDone is never set, so Done always
				// returns false.
				if( mHighFreq > 0.0f || mLowFreq > 0.0f )
				{
					// The comparison is strict, so with a start at 10.0 s and HowLong of 0.5 s the
					// motors stop on the first Update after 10.5 s, not at 10.5 s exactly.
					if( mStartTime + mHowLong < cGameEngine.CurrentGameTimeUnPaused )
					{
						mHighFreq = 0.0f;
						mLowFreq = 0.0f;
						// Clearing the strengths here is what stops later Update calls from
						// reaching this check again.
						mHowLong = TimeSpan.Zero;
						GamePad.SetVibration( mPlayerIndex, 0, 0 );
					}
				}
			}
		}

		/// <summary>
		/// Last frame's keyboard snapshot, which ProcessKey compares against; HandleKeyboard
		/// replaces it only after every key has been checked.
		/// </summary>
		private KeyboardState mPreviousKeyboardState;

		/// <summary>
		/// Aggregate flags across all four pads, plus arrow-like edges from the left stick. Each is
		/// cleared at the start of Update, so a caller must read them after Update and before the
		/// next one.
		/// </summary>
		public bool MenuJustPressedUp = false;
		public bool MenuJustPressedDown = false;
		public bool MenuJustPressedLeft = false;
		public bool MenuJustPressedRight = false;
		public bool MenuJustPressedStart = false;
		public bool MenuJustPressedBack = false;
		public bool MenuJustPressedA = false;
		public bool MenuJustPressedB = false;
		public bool MenuJustPressedX = false;
		public bool MenuJustPressedY = false;
		public bool MenuJustPressedBigButton = false;
		public bool MenuJustPressedShoulderRight = false;
		public bool MenuJustPressedShoulderLeft = false;
		public bool MenuAnyButtonPressed= false;
		/// <summary>
		/// When several pads or buttons fire in one frame the last check to run wins, so a higher
		/// pad index overwrites a lower one. For example, pad 0 pressing A and pad 2 pressing Start
		/// in the same frame leaves this at PlayerIndex.Three's predecessor, PlayerIndex.Three
		/// minus one, that is Two.
		/// </summary>
		public PlayerIndex MenuPlayerIndexThatPressedButton = PlayerIndex.One;

		
		private List<iKeyboardHooks> mKeyboardHooks = new List<iKeyboardHooks>();

		public cInputManager()
		{
			// The Vibration field initializer runs before this constructor body, so the array
			// already exists; each of the four slots gets its own controller so pads time out
			// independently.
			Vibration[0] = new cVibrateController();
			Vibration[1] = new cVibrateController();
			Vibration[2] = new cVibrateController();
			Vibration[3] = new cVibrateController();
		}

		private cVibrateController[] Vibration = new cVibrateController[4];

		public void StartVibration( PlayerIndex PIndex, TimeSpan HowLong, float LowFreq, float HighFreq )
		{
			int index = (int)PIndex;
			// Indexes outside 0 to 3 are ignored silently, and a new call on a pad replaces its
			// running vibration and restarts its timer.
			if( index <= 3 && index >= 0 )
				Vibration[index].StartVibration( PIndex, HowLong, LowFreq, HighFreq );
		}

		/// <summary>
		/// Button state saved at the end of the previous Update, indexed by pad number 0 to 3.
		/// ButtonState.Released is the enum's zero value, so before the first Update every button
		/// counts as released and a button held at startup reports as just pressed on the first
		/// frame.
		/// </summary>
		private ButtonState[] ButtonDownA = new ButtonState[ 4 ];
		private ButtonState[] ButtonDownB = new ButtonState[ 4 ];
		private ButtonState[] ButtonDownX = new ButtonState[ 4 ];
		private ButtonState[] ButtonDownY = new ButtonState[ 4 ];
		private ButtonState[] ButtonDownStart = new ButtonState[ 4 ];
		private ButtonState[] ButtonDownBack = new ButtonState[ 4 ];
		private ButtonState[] ButtonDownBigButton = new ButtonState[ 4 ];

		public bool[] ButtonJustPressedStart = new bool[4];
		public bool[] ButtonJustPressedBack = new bool[4];
		public bool[] ButtonJustPressedBigButton = new bool[4];

		public bool[] ButtonJustPressedA = new bool[4];
		public bool[] ButtonJustPressedB = new bool[4];
		public bool[] ButtonJustPressedX = new bool[4];
		public bool[] ButtonJustPressedY = new bool[4];


		private ButtonState[] DPadDownUp = new ButtonState[ 4 ];
		private ButtonState[] DPadDownDown = new ButtonState[ 4 ];
		private ButtonState[] DPadDownLeft = new ButtonState[ 4 ];
		private ButtonState[] DPadDownRight = new ButtonState[ 4 ];

		public bool[] DPadJustPressedUp = new bool[4];
		public bool[] DPadJustPressedDown = new bool[4];
		public bool[] DPadJustPressedLeft = new bool[4];
		public bool[] DPadJustPressedRight = new bool[4];

		public bool[] ThumbstickLeftJustPressedUp = new bool[4];
		public bool[] ThumbstickLeftJustPressedDown = new bool[4];
		public bool[] ThumbstickLeftJustPressedRight = new bool[4];
		public bool[] ThumbstickLeftJustPressedLeft = new bool[4];


		private ButtonState[] ButtonDownShoulderLeft = new ButtonState[ 4 ];
		private ButtonState[] ButtonDownShoulderRight = new ButtonState[ 4 ];

		public bool[] ButtonJustPressedShoulderLeft = new bool[4];
		public bool[] ButtonJustPressedShoulderRight = new bool[4];
		
		public float[] LeftTrigger = new float[4];
		public float[] RightTrigger = new float[4];
		public float[] LeftThumbstickX = new float[4];
		public float[] LeftThumbstickY = new float[4];
		public float[] RightThumbstickX = new float[4];
		public float[] RightThumbstickY = new float[4];

		/// <summary>
		/// Arming flags for the left stick's four directions. They start false, so a direction can
		/// fire only after its axis has first read exactly 0.0f.
		/// </summary>
		private bool[] mThumbstickLeftUpReset = new bool[4];
		private bool[] mThumbstickLeftDownReset = new bool[4];
		private bool[] mThumbstickLeftLeftReset = new bool[4];
		private bool[] mThumbstickLeftRightReset = new bool[4];

		public void KeyboardHooksAdd( iKeyboardHooks KeyboardHooks )
		{
			// Duplicates are allowed, and a hook added twice gets every callback twice.
			mKeyboardHooks.Add( KeyboardHooks );
		}

		public void KeyboardHooksRemove( iKeyboardHooks KeyboardHooks )
		{
			// List.Remove takes out only the first matching entry, so a hook added twice must be
			// removed twice.
			mKeyboardHooks.Remove( KeyboardHooks );
		}


		/// <summary>
		/// Searched by KeyDownLastFrame; no code in this class assigns it.
		/// </summary>
		private Keys[] KeysDownLastFrame = null;
		/// <summary>
		/// Current-frame button reads, kept separately so the edge checks can compare them with the
		/// saved states and the second loop can then copy them over.
		/// </summary>
		private ButtonState[] TempButtonStateA = new ButtonState[ 4 ];
		private ButtonState[] TempButtonStateB = new ButtonState[ 4 ];
		private ButtonState[] TempButtonStateX = new ButtonState[ 4 ];
		private ButtonState[] TempButtonStateY = new ButtonState[ 4 ];
		private ButtonState[] TempButtonStateStart = new ButtonState[ 4 ];
		private ButtonState[] TempButtonStateBack = new ButtonState[ 4 ];
		private ButtonState[] TempButtonStateBigButton = new ButtonState[ 4 ];
		/// <summary>
		/// Polls the keyboard and the gamepads once per frame.
		/// </summary>
		public void Update()
		{
			MenuJustPressedUp = false;
			MenuJustPressedDown = false;
			MenuJustPressedLeft = false;
			MenuJustPressedRight = false;
			MenuJustPressedA = false;
			MenuJustPressedB = false;
			MenuJustPressedX = false;
			MenuJustPressedY = false;
			MenuAnyButtonPressed = false;
			MenuPlayerIndexThatPressedButton = PlayerIndex.One;
			MenuJustPressedShoulderLeft = false;
			MenuJustPressedShoulderRight = false;
			MenuJustPressedStart = false;
			MenuJustPressedBack = false;
			MenuJustPressedBigButton = false;

			// Keyboard hooks are called from inside this call, after the menu flags have been
			// cleared and before any pad state is read.
			HandleKeyboard();

			
			for( int i = 0; i < 4; i++ )
			{
				ThumbstickLeftJustPressedUp[i] = false;
				ThumbstickLeftJustPressedDown[i] = false;
				ThumbstickLeftJustPressedLeft[i] = false;
				ThumbstickLeftJustPressedRight[i] = false;

				TempButtonStateA[i] = GamePad.GetState( (PlayerIndex)i ).Buttons.A;
				TempButtonStateB[i] = GamePad.GetState( (PlayerIndex)i ).Buttons.B;
				TempButtonStateX[i] = GamePad.GetState( (PlayerIndex)i ).Buttons.X;
				TempButtonStateY[i] = GamePad.GetState( (PlayerIndex)i ).Buttons.Y;
				TempButtonStateStart[i] = GamePad.GetState( (PlayerIndex)i ).Buttons.Start;
				TempButtonStateBack[i] = GamePad.GetState( (PlayerIndex)i ).Buttons.Back;
				TempButtonStateBigButton[i] = GamePad.GetState( (PlayerIndex)i ).Buttons.BigButton;

				// A press counts only on the frame the button changes from released to pressed, so
				// a held button reports true once. That needs the saved state from the previous
				// Update to stay unchanged until the second loop below.
				if( TempButtonStateBigButton[i] == ButtonState.Pressed && ButtonDownBigButton[i] == ButtonState.Released )
				{
					ButtonJustPressedBigButton[i] = true;
					MenuJustPressedBigButton = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;

				}
				else
				{
					ButtonJustPressedBigButton[i] = false;
				}
				if( TempButtonStateStart[i] == ButtonState.Pressed && ButtonDownStart[i] == ButtonState.Released )
				{
					ButtonJustPressedStart[i] = true;
					MenuJustPressedStart = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;

				}
				else
				{
					ButtonJustPressedStart[i] = false;
				}
				if( TempButtonStateBack[i] == ButtonState.Pressed && ButtonDownBack[i] == ButtonState.Released )
				{
					ButtonJustPressedBack[i] = true;
					MenuJustPressedBack = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;

				}
				else
				{
					ButtonJustPressedBack[i] = false;
				}
				
				// Only A, B, X and Y set MenuAnyButtonPressed; Start, Back, the big button, the
				// D-pad, the shoulders and the stick do not.
				if( TempButtonStateA[i] == ButtonState.Pressed && ButtonDownA[i] == ButtonState.Released )
				{
					ButtonJustPressedA[i] = true;
					MenuJustPressedA = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
					MenuAnyButtonPressed = true;
				}
				else
				{
					ButtonJustPressedA[i] = false;
				}
				if( TempButtonStateB[i] == ButtonState.Pressed && ButtonDownB[i] == ButtonState.Released )
				{
					ButtonJustPressedB[i] = true;
					MenuJustPressedB = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
					MenuAnyButtonPressed = true;
                    
				}
				else
				{
					ButtonJustPressedB[i] = false;
				}
				if( TempButtonStateX[i] == ButtonState.Pressed && ButtonDownX[i] == ButtonState.Released )
				{
					ButtonJustPressedX[i] = true;
					MenuJustPressedX = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
					MenuAnyButtonPressed = true;
				}
				else
				{
					ButtonJustPressedX[i] = false;
				}
				if( TempButtonStateY[i] == ButtonState.Pressed && ButtonDownY[i] == ButtonState.Released )
				{
					ButtonJustPressedY[i] = true;
					MenuJustPressedY = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
					MenuAnyButtonPressed = true;
				}
				else
				{
					ButtonJustPressedY[i] = false;
				}

				if( GamePad.GetState( (PlayerIndex)i ).DPad.Up == ButtonState.Pressed && DPadDownUp[i] == ButtonState.Released )
				{
					DPadJustPressedUp[i] = true;
					MenuJustPressedUp = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
				}
				else
				{
					DPadJustPressedUp[i] = false;
				}
				if( GamePad.GetState( (PlayerIndex)i ).DPad.Down == ButtonState.Pressed && DPadDownDown[i] == ButtonState.Released )
				{
					DPadJustPressedDown[i] = true;
					MenuJustPressedDown = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
				}
				else
				{
					DPadJustPressedDown[i] = false;
				}
				if( GamePad.GetState( (PlayerIndex)i ).DPad.Left == ButtonState.Pressed && DPadDownLeft[i] == ButtonState.Released )
				{
					DPadJustPressedLeft[i] = true;
					MenuJustPressedLeft = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
				}
				else
				{
					DPadJustPressedLeft[i] = false;
				}
				if( GamePad.GetState( (PlayerIndex)i ).DPad.Right == ButtonState.Pressed && DPadDownRight[i] == ButtonState.Released )
				{
					DPadJustPressedRight[i] = true;
					MenuJustPressedRight = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
				}
				else
				{
					DPadJustPressedRight[i] = false;
				}

				if( GamePad.GetState( (PlayerIndex)i ).Buttons.LeftShoulder == ButtonState.Pressed && ButtonDownShoulderLeft[i] == ButtonState.Released )
				{
					ButtonJustPressedShoulderLeft[i] = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
					MenuJustPressedShoulderLeft = true;
				}
				else
				{
					ButtonJustPressedShoulderLeft[i] = false;
				}
				if( GamePad.GetState( (PlayerIndex)i ).Buttons.RightShoulder == ButtonState.Pressed && ButtonDownShoulderRight[i] == ButtonState.Released )
				{
					ButtonJustPressedShoulderRight[i] = true;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
					MenuJustPressedShoulderRight = true;
				}
				else
				{
					ButtonJustPressedShoulderRight[i] = false;
				}

				// The stick acts like a button with a 0.4 threshold: Y moving from 0 to 0.5 fires
				// Up once and disarms it, and holding it or dropping to 0.2 does not fire again.
				// Only a reading of exactly 0.0f re-arms it.
				if( GamePad.GetState( (PlayerIndex)i ).ThumbSticks.Left.Y >= 0.4f && mThumbstickLeftUpReset[i] == true )
				{
					MenuJustPressedUp = true;
					mThumbstickLeftUpReset[i] = false;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;	
					ThumbstickLeftJustPressedUp[i] = true;
				}
				else if( GamePad.GetState( (PlayerIndex)i ).ThumbSticks.Left.Y == 0.0f )
				{
					mThumbstickLeftUpReset[i] = true;
				}

				if( GamePad.GetState( (PlayerIndex)i ).ThumbSticks.Left.Y <= -0.4f && mThumbstickLeftDownReset[i] == true )
				{
					MenuJustPressedDown = true;
					mThumbstickLeftDownReset[i] = false;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
					ThumbstickLeftJustPressedDown[i] = true;
				}
				else if( GamePad.GetState( (PlayerIndex)i ).ThumbSticks.Left.Y == 0.0f )
				{
					mThumbstickLeftDownReset[i] = true;
				}

				if( GamePad.GetState( (PlayerIndex)i ).ThumbSticks.Left.X <= -0.4f && mThumbstickLeftLeftReset[i] == true )
				{
					MenuJustPressedLeft = true;
					mThumbstickLeftLeftReset[i] = false;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
					ThumbstickLeftJustPressedLeft[i] = true;
				}
				else if( GamePad.GetState( (PlayerIndex)i ).ThumbSticks.Left.X == 0.0f )
				{
					mThumbstickLeftLeftReset[i] = true;
				}

				if( GamePad.GetState( (PlayerIndex)i ).ThumbSticks.Left.X >= 0.4f && mThumbstickLeftRightReset[i] == true )
				{
					MenuJustPressedRight = true;
					mThumbstickLeftRightReset[i] = false;
					MenuPlayerIndexThatPressedButton = (PlayerIndex)i;
					ThumbstickLeftJustPressedRight[i] = true;
				}
				else if( GamePad.GetState( (PlayerIndex)i ).ThumbSticks.Left.X == 0.0f )
				{
					mThumbstickLeftRightReset[i] = true;
				}
			}

			// This loop must come after all the edge checks, because what it saves becomes the
			// "previous" state for the next Update; copying earlier would make every just-pressed
			// test false.
			for( int i = 0; i < 4; i++ )
			{
				// Ticks once per Update for each pad, so a vibration ends at the first frame after
				// its time runs out.
				Vibration[i].Update();
				// Trigger and stick values are copied as read, with no threshold or arming
				// applied.
				LeftTrigger[i] = GamePad.GetState( (PlayerIndex)i ).Triggers.Left;
				RightTrigger[i] =GamePad.GetState( (PlayerIndex)i ).Triggers.Right;
				LeftThumbstickX[i] = GamePad.GetState( (PlayerIndex)i ).ThumbSticks.Left.X;
				LeftThumbstickY[i] = GamePad.GetState( (PlayerIndex)i ).ThumbSticks.Left.Y;
				RightThumbstickX[i] = GamePad.GetState( (PlayerIndex)i ).ThumbSticks.Right.X;
				RightThumbstickY[i] = GamePad.GetState( (PlayerIndex)i ).ThumbSticks.Right.Y;


				// The buttons copy this frame's reads from the first loop, while the D-pad and
				// shoulder states below come from a new GetState call.
				ButtonDownA[i] = TempButtonStateA[i];
				ButtonDownB[i] = TempButtonStateB[i];
				ButtonDownX[i] = TempButtonStateX[i];
				ButtonDownY[i] = TempButtonStateY[i];
				DPadDownUp[i] = GamePad.GetState( (PlayerIndex)i ).DPad.Up;
				DPadDownDown[i] = GamePad.GetState( (PlayerIndex)i ).DPad.Down;
				DPadDownLeft[i] = GamePad.GetState( (PlayerIndex)i ).DPad.Left;
				DPadDownRight[i] = GamePad.GetState( (PlayerIndex)i ).DPad.Right;
				ButtonDownShoulderLeft[i] = GamePad.GetState( (PlayerIndex)i ).Buttons.LeftShoulder;
				ButtonDownShoulderRight[i] = GamePad.GetState( (PlayerIndex)i ).Buttons.RightShoulder;
				ButtonDownBigButton[i] = TempButtonStateBigButton[i];
				ButtonDownStart[i] = TempButtonStateStart[i];
				ButtonDownBack[i] = TempButtonStateBack[i];
			}
		}

		/// <summary>
		/// A linear scan that stops at the first match, so it returns true if KeyToCheck appears
		/// anywhere in KeysDownLastFrame.
		/// </summary>
		private bool KeyDownLastFrame( Keys KeyToCheck )
		{
			bool KeyPressedLastFrame = false;
			foreach( Keys key in KeysDownLastFrame )
			{
				if( key == KeyToCheck )
				{
					KeyPressedLastFrame = true;
					break;
				}
			}
			return KeyPressedLastFrame;
		}

		private void HandleKeyboard()
		{
			if( mKeyboardHooks == null )
				return;

			// Escape, Enter and Back reach the hooks with no character.
			char? c = null;

			KeyboardState currentKeyboardState = Keyboard.GetState();

			ProcessKey( Keys.Escape, c, currentKeyboardState );
			ProcessKey( Keys.Enter, c, currentKeyboardState );
			ProcessKey( Keys.Back, c, currentKeyboardState );

			// Letters are always sent as upper case, whatever the state of Shift or Caps Lock, and
			// only these keys and the top-row digits below reach the hooks at all.
			ProcessKey( Keys.A, 'A', currentKeyboardState );
			ProcessKey( Keys.B, 'B', currentKeyboardState );
			ProcessKey( Keys.C, 'C', currentKeyboardState );
			ProcessKey( Keys.D, 'D', currentKeyboardState );
			ProcessKey( Keys.E, 'E', currentKeyboardState );
			ProcessKey( Keys.F, 'F', currentKeyboardState );
			ProcessKey( Keys.G, 'G', currentKeyboardState );
			ProcessKey( Keys.H, 'H', currentKeyboardState );
			ProcessKey( Keys.I, 'I', currentKeyboardState );
			ProcessKey( Keys.J, 'J', currentKeyboardState );
			ProcessKey( Keys.K, 'K', currentKeyboardState );
			ProcessKey( Keys.L, 'L', currentKeyboardState );
			ProcessKey( Keys.M, 'M', currentKeyboardState );
			ProcessKey( Keys.N, 'N', currentKeyboardState );
			ProcessKey( Keys.O, 'O', currentKeyboardState );
			ProcessKey( Keys.P, 'P', currentKeyboardState );
			ProcessKey( Keys.Q, 'Q', currentKeyboardState );
			ProcessKey( Keys.R, 'R', currentKeyboardState );
			ProcessKey( Keys.S, 'S', currentKeyboardState );
			ProcessKey( Keys.T, 'T', currentKeyboardState );
			ProcessKey( Keys.U, 'U', currentKeyboardState );
			ProcessKey( Keys.V, 'V', currentKeyboardState );
			ProcessKey( Keys.W, 'W', currentKeyboardState );
			ProcessKey( Keys.X, 'X', currentKeyboardState );
			ProcessKey( Keys.Y, 'Y', currentKeyboardState );
			ProcessKey( Keys.Z, 'Z', currentKeyboardState );

			ProcessKey( Keys.D0, '0', currentKeyboardState );
			ProcessKey( Keys.D1, '1', currentKeyboardState );
			ProcessKey( Keys.D2, '2', currentKeyboardState );
			ProcessKey( Keys.D3, '3', currentKeyboardState );
			ProcessKey( Keys.D4, '4', currentKeyboardState );
			ProcessKey( Keys.D5, '5', currentKeyboardState );
			ProcessKey( Keys.D6, '6', currentKeyboardState );
			ProcessKey( Keys.D7, '7', currentKeyboardState );
			ProcessKey( Keys.D8, '8', currentKeyboardState );
			ProcessKey( Keys.D9, '9', currentKeyboardState );

			// Saved after every ProcessKey call so all of them compare against the same previous
			// frame; moving this earlier would hide every edge.
			mPreviousKeyboardState = currentKeyboardState;
		}

		/// <summary>
		/// Raises edges for one key: on the frame it goes down, each hook in order of registration
		/// gets KeyDown and then KeyPress, and on the frame it comes up each gets KeyUp. A held key
		/// gets no repeats.
		/// </summary>
		private void ProcessKey( Keys Key, char? AsciiChar, KeyboardState KBS )
		{
			if( KBS.IsKeyDown( Key ) && mPreviousKeyboardState.IsKeyDown( Key ) == false )
			{
				// A hook that adds or removes hooks from inside these callbacks changes the list
				// during the foreach, which makes List enumeration throw
				// InvalidOperationException.
				foreach( iKeyboardHooks iKBHooks in mKeyboardHooks )
				{
					iKBHooks.KeyDown( Key, AsciiChar );
					iKBHooks.KeyPress( Key, AsciiChar );
				}
			}

			if( KBS.IsKeyDown( Key ) == false && mPreviousKeyboardState.IsKeyDown( Key ) )
			{
				foreach( iKeyboardHooks iKBHooks in mKeyboardHooks )
				{
					iKBHooks.KeyUp( Key, AsciiChar );
				}
			}
		}
	}
}
