/*
 * Shows the game-over screen for a set time, then hands control back to the main menu. Start
 * stores the duration in milliseconds, raises the shared flag and plays the game-over sound.
 * Update, called every frame, adds the elapsed time; once the total reaches the duration, it
 * resets its state, deletes the given level through Scene and starts the main menu. Draw paints
 * the screen, with a trial notice on top when the game is in trial mode and Var.showTrial is set.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using HackTris.Game;
using HackTris_360.Game;

namespace HackTris.EngineLib
{
    public class GameOver
    {
        //Boolean:
        static Boolean start;

        //Variables:
        Sprite spriteScreen = new Sprite();
        Sprite spriteTrial = new Sprite();
        /// <summary>
        /// Both are in milliseconds; Level1 passes 5000, so the screen stays up for about five
        /// seconds.
        /// </summary>
        float timeLast, timer;

        public void Load(ContentManager c)
        {
            spriteScreen.LoadContent(c, "gameover");
            spriteTrial.LoadContent(c, "trial");
        }
        public void Update(GameTime gameTime, Level l)
        {
            if (start == true)
            {
                //Timer
                timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                //No more screen:
                if (timer >= timeLast)
                {
                    timer = 0;
                    timeLast = 0;
                    start = false;
                    //Delete the level:
                    Scene.DeleteLevel(l);
                    //Start the menu:
                    Scene.mainMenu.Start();
                }
            }
        }
        public void Draw(SpriteBatch b)
        {
            if (start == true)
            {
                b.Draw(spriteScreen.texture, new Vector2(0, 0), Color.White);
                //Draw the trial notice in trial mode:
                if(Guide.IsTrialMode && Var.showTrial)
                    b.Draw(spriteTrial.texture, new Vector2(0, 0), Color.White);
            }
        }
        public void Start(GameTime gameTime, float last)
        {
            this.timeLast = last;

            start = true;

            Sfx.gameOver.Play(Var.sfx, 0, 0);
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
