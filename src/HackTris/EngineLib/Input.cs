/*
 * Polls the keyboard and one gamepad once per frame and turns them into press events. Update must
 * run before anything reads the fields. For each control it ORs a key with a pad button, then
 * compares the result with the held state saved last frame, so the public flag is true only on the
 * frame the control goes down. The thumb-stick methods do the same for the left stick, but they
 * work on the state captured by the last Update and change their latch only when they are called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace HackTris.EngineLib
{
	public class Input
	{
	//Public Variables:
		//Controls:
		public static bool Left;
		public static bool Right;
		public static bool Up;
		public static bool Down;
		public static bool Start;
		public static bool Back;
		public static bool A, B, X, Y;
		//Players Controller:
		public static SignedInGamer gamer;
		public static PlayerIndex playerIndex;
		
	//Private Variables:
		//Keyboard:
		//Controls:
		private static bool prevKeyLeft = false;
		private static bool prevKeyRight = false;
		private static bool prevKeyUp = false;
		private static bool prevKeyDown = false;
		private static bool prevKeyStart = false;
		private static bool prevKeyBack = false;
		private static bool prevKeyA = false;
		private static bool prevKeyB = false;
		private static bool prevKeyX = false;
		private static bool prevKeyY = false;
		
		//Thumb Stick:
		private static bool ThumbStick_Left_up = false;
		private static bool ThumbStick_Left_down = false;
		private static bool ThumbStick_Left_left = false;
		private static bool ThumbStick_Left_right = false;
		
	//Public Variables (Reading Only!):
		//Controllers State:
		public static GamePadState gamePad;
		/// <summary>
		/// Kept public so callers can read raw states, such as a button being held, which the edge
		/// flags lose.
		/// </summary>
		public static KeyboardState keyState;
		
		/// <summary>
		/// Example: X at -0.5 returns true and latches; -0.6 on the next call returns false; -0.2
		/// clears the latch; -0.5 again returns true.
		/// </summary>
		public static bool ThumbStick_Left_Left()
		{
			bool run = false;
			if(gamePad.ThumbSticks.Left.X < -0.3f && !ThumbStick_Left_left)
			{
				ThumbStick_Left_left = true;
				run = true;
			}
			if(gamePad.ThumbSticks.Left.X >= -0.3f)
				ThumbStick_Left_left = false;
			
			return run; 
		} 
		public static bool ThumbStick_Left_Right()
		{
			bool run = false;
			if(gamePad.ThumbSticks.Left.X > 0.3f && !ThumbStick_Left_right)
			{
				ThumbStick_Left_right = true;
				run = true;
			}
			if(gamePad.ThumbSticks.Left.X <= 0.3f)
				ThumbStick_Left_right = false;
			
			return run;
		}
		public static bool ThumbStick_Left_Up()
		{
			bool run = false;
			if(gamePad.ThumbSticks.Left.Y > 0.3f && !ThumbStick_Left_up)
			{
				ThumbStick_Left_up = true;
				run = true;
			}
			if(gamePad.ThumbSticks.Left.Y <= 0.3f)
				ThumbStick_Left_up = false;
			
			return run;
		}
		public static bool ThumbStick_Left_Down()
		{
			bool run = false;
			if(gamePad.ThumbSticks.Left.Y < -0.3f && !ThumbStick_Left_down)
			{
				ThumbStick_Left_down = true;
				run = true;
			}
			if(gamePad.ThumbSticks.Left.Y >= -0.3f)
				ThumbStick_Left_down = false;
			
			return run;
		}
		
		public static void Update()
		{
        	//Receive Devices' states:
			keyState = Keyboard.GetState();
            // Reads only the pad in playerIndex, which PressStartScreen sets to the pad that
            // pressed Start; before that it is the default PlayerIndex.One.
            gamePad = GamePad.GetState(playerIndex);
            
        	//Linking logic:
            //Start:
        	if(gamePad.Buttons.Start == ButtonState.Pressed || keyState.IsKeyDown(Keys.Enter))
			{
				if(prevKeyStart == false)
				{
					prevKeyStart = true;
					Start = true;
				}
				else Start = false;
			}else{ prevKeyStart = false; Start = false; }
        	//Back:
            if(gamePad.Buttons.Back == ButtonState.Pressed || keyState.IsKeyDown(Keys.Escape))
			{
				if(prevKeyBack == false)
				{
					prevKeyBack = true;
					Back = true;
				}
				else Back = false;
			}else{ prevKeyBack = false; Back = false; }
            //A:
            if(gamePad.Buttons.A == ButtonState.Pressed || keyState.IsKeyDown(Keys.D))
			{
				if(prevKeyA == false)
				{
					prevKeyA = true;
					A = true;
				}
				else A = false;
			}else{ prevKeyA = false; A = false; }
            //X:
            if(gamePad.Buttons.X == ButtonState.Pressed || keyState.IsKeyDown(Keys.X))
			{
				if(prevKeyX == false)
				{
					prevKeyX = true;
					X = true;
				}
				else X = false;
			}else{ prevKeyX = false; X = false; }
            //B:
            if(gamePad.Buttons.B == ButtonState.Pressed || keyState.IsKeyDown(Keys.S))
			{
				if(prevKeyB == false)
				{
					prevKeyB = true;
					B = true;
				}
				else B = false;
			}else{ prevKeyB = false; B = false; }
            //Y:
            if(gamePad.Buttons.Y == ButtonState.Pressed || keyState.IsKeyDown(Keys.C))
			{
				if(prevKeyY == false)
				{
					prevKeyY = true;
					Y = true;
				}
				else Y = false;
			}else{ prevKeyY = false; Y = false; }
            //Left:
            if(keyState.IsKeyDown(Keys.Left) || gamePad.DPad.Left == ButtonState.Pressed)
			{
				if(prevKeyLeft == false)
				{
					prevKeyLeft = true;
					Left = true;
				}
				else Left = false;
			}else{ prevKeyLeft = false; Left = false; }
            //Right:
            if(keyState.IsKeyDown(Keys.Right) || gamePad.DPad.Right == ButtonState.Pressed)
			{
				if(prevKeyRight == false)
				{
					prevKeyRight = true;
					Right = true;
				}
				else Right = false;
			}else{ prevKeyRight = false; Right = false; }
            //Up:
            if(keyState.IsKeyDown(Keys.Up) || gamePad.DPad.Up == ButtonState.Pressed)
			{
				if(prevKeyUp == false)
				{
					prevKeyUp = true;
					Up = true;
				}
				else Up = false;
			}else{ prevKeyUp = false; Up = false; }
            //Down:
            if(keyState.IsKeyDown(Keys.Down) || gamePad.DPad.Down == ButtonState.Pressed)
			{
				if(prevKeyDown == false)
				{
					prevKeyDown = true;
					Down = true;
				}
				else Down = false;
			}else{ prevKeyDown = false; Down = false; }
		}
	}
}
