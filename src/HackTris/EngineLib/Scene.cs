using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using HackTris.Game;
using HackTris_360.EngineLib;

namespace HackTris.EngineLib
{
    /// <summary>
    /// Static scene manager: the order of Update and Draw decides which screen gets input and which
    /// is drawn on top.
    /// </summary>
    public class Scene
    {
        //Scene's menu :
        //Start (Press start)
        //Main Menu (New Game, HighScore, Options, Credits)
        //Level 
        //Game Over

        //Scene's public objects :
        public static MainMenu mainMenu = new MainMenu();
        public static LoadingScreen loadingScreen = new LoadingScreen();
        private static GamePause pause = new GamePause();
        public static GameOver gameOver = new GameOver();
        public static PressStartScreen pressStart = new PressStartScreen();
        
		//Storage:
		public static Storage storage = new Storage();
		
        //Scene's private objects :
        private static Level level;

        public static void Load(ContentManager c)
        {
            mainMenu.Load(c);
            loadingScreen.Load(c);
            pause.Load(c);
            gameOver.Load(c);
            pressStart.Load(c);
        }
        public static void Update(ContentManager c, GameTime gameTime)
        {
        	//Update Press Start screen:
            pressStart.Update(gameTime);
            
            //Update main menu:
            if (mainMenu.Run() == true)
            {
                mainMenu.Update(c, gameTime);
            }

            //Update sequence:
            loadingScreen.Update(gameTime);
            // Receives the current level, which it deletes when its timer ends.
            gameOver.Update(gameTime, level);
            
            //Update pause:
            if (mainMenu.Run() == false && loadingScreen.Run() == false && gameOver.Run() == false)
            {
                pause.Update(gameTime, level);
                if (pause.Run() == false && mainMenu.Run() == false)
                {
                	//...then update level:
                    level.Update(c, gameTime);
                }
            }
        }
        public static void Draw(SpriteBatch b)
        {
            if (mainMenu.Run() == true)
            {
                mainMenu.Draw(b);
            }

            if (mainMenu.Run() == false && loadingScreen.Run() == false)
            {
                //...draw level when loadingScreen isn't running...
                level.Draw(b);
            }
            
            // These overlays are drawn after the level and the menu so they appear on top; press
            // start is drawn last, over everything.
            loadingScreen.Draw(b);
            gameOver.Draw(b);
            pause.Draw(b);
            pressStart.Draw(b);
        }

        public static void DeleteLevel(Level l)
        {
            //...deleting level in one or all cases
            l.Delete();
        }
        /// <summary>
        /// Starts the loading screen before the level's Load so it is running during the load.
        /// screenTime is in milliseconds.
        /// </summary>
        public static void LoadLevel(ContentManager c, GameTime gameTime, Level l, int screenTime)
        {
            //...loading level with a sequence
            loadingScreen.Start(gameTime, screenTime);

            level = l;
            level.Load(c);
        }
        public static void GameOver(GameTime gameTime, int last)
        {
        	//...start game over sequnce.
            gameOver.Start(gameTime, last);
        }
    }
}
