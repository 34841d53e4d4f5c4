/*
 * Shows the loading background with a tutorial on top while its static start flag is set, and
 * Scene skips updating and drawing the level during that time. Start sets the flag and Stop clears
 * it. Nothing here clears it by time, so the screen stays up until Stop is called. Update forwards
 * to the tutorial every frame, whether the screen is shown or not.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using HackTris.Game;
using HackTris.EngineLib;
using HackTris_360.Game;

namespace HackTris_360.EngineLib
{
    public class LoadingScreen
    {
        //Boolean:
        static Boolean start;
        
        //Background screen:
        Sprite spriteScreen = new Sprite();
		
		//Tutorial for the game:
		Tutorial tutorial;
		
        //Variables:
        float timeLast, timer;

        /// <summary>
        /// Must run before Update or Draw, because the tutorial is only created here.
        /// </summary>
        public void Load(ContentManager c)
        {
        	//Tutorial:
        	tutorial = new Tutorial(c);
        	
            spriteScreen.LoadContent(c, "loadingscreen");
        }
        public void Update(GameTime gameTime)
        {
            //Tutorial:
            tutorial.Update();
        }
        public void Draw(SpriteBatch b)
        {
            if (start == true)
            {
                b.Draw(spriteScreen.texture, new Vector2(0, 0), Color.White);
                tutorial.Draw(b);
            }
        }
        public void Start(GameTime gameTime, float last)
        {
            this.timeLast = last;

            start = true;
        }
        public void Stop()
        {
            start = false;
        }
        public Boolean Run()
        {
            Boolean run = false;
            if (start == true)
            {
                run = true;
            }
            else
            {
                run = false;
            }
            return run;
        }
    }
}
