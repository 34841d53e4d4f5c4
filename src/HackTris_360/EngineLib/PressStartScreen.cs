/*
 * Runs the title screen. It waits for Start on any of the four pads, makes that pad the one Input
 * reads and takes the signed-in gamer's tag as the player name. It then asks Scene.storage to load
 * saved data each frame until it reports done. Only then does start go false, so Run turns false
 * and the title begins sliding left. The title image is also drawn while the main menu runs,
 * except on its high-score, options and credits screens.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using System;
using System.Linq;
using HackTris.Game;
using HackTris.EngineLib;
using HackTris_360.Game;

namespace HackTris_360.EngineLib
{
    public class PressStartScreen
    {
        //Background:
        Sprite sprite = new Sprite();
        /// <summary>
        /// True from launch, so the screen shows at once.
        /// </summary>
        Boolean start = true;
        Boolean pressStart_done;
        Boolean DataLoaded;
        Sprite titolo = new Sprite();
        Vector2 posTitolo = new Vector2(0, -100);
        Sprite spriteSagoma = new Sprite();

        public void Load(ContentManager c)
        {
            sprite.LoadContent(c, "MainMenu/pressstart");
            titolo.LoadContent(c, "MainMenu/titolo argentato");
            spriteSagoma.LoadContent(c, "MainMenu/sagoma titolo");
        }
        public void Update(GameTime gameTime)
        {
            MovementesTitle(gameTime);

            //Start?
            if(start && !pressStart_done)
            {
                // Reset each scanning frame; the loop below replaces it only for a pad holding
                // Start.
                Input.playerIndex = PlayerIndex.One;
                // Reads the pads directly, since Input only polls one, and uses the first pad
                // found holding Start.
                for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
                {
                    if (GamePad.GetState(p).Buttons.Start == ButtonState.Pressed)
                    {
                        Sfx.a.Play(Var.sfx,0,0);
                        //Set the playerindex:
                        Input.playerIndex = p;
                        //Try to receive the gamer:
                        Input.gamer = Gamer.SignedInGamers[Input.playerIndex];
                        //Can't receive gamertag, show sign in:
                        if (Input.gamer != null)
                        {
                            string gamerTag = Input.gamer.Gamertag;
                            Var.PlayerName = gamerTag;
                            pressStart_done = true;
                            break;
                        }
                        else
                        {
                            // With no gamer signed in on that pad the sign-in guide opens, unless
                            // it is already showing, and the loop stops; pressStart_done stays
                            // false, so the next Start press tries again.
                            if (!Guide.IsVisible)
                                Guide.ShowSignIn(1, false);
                            break;
                        }
                    }
                }
            }
            //After "register", "receive data" from storage:
            if(pressStart_done && !DataLoaded)
            {
                // Called again every frame until LoadDone is true; until then start stays true and
                // the screen remains.
                Scene.storage.LoadData();
                if(Scene.storage.LoadDone)
                {
                    DataLoaded = true;
                    
                    start = false;
                }
            }
        }
        public void Draw(SpriteBatch b)
        {
            if(Run())
            {
                b.Draw(sprite.texture, new Vector2(0, 0), Color.White);
                b.Draw(spriteSagoma.texture, new Vector2(-53, 10), Color.White);
            }

            if (Scene.mainMenu.Run() || Run())
            {
                if(!Scene.mainMenu.HighScoreActive && !Scene.mainMenu.OptionsActive && !Scene.mainMenu.CreditsActive)
                    b.Draw(titolo.texture, posTitolo, Color.White);
            }
        }
        public void Start()
        {
            this.start = true;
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
        /// <summary>
        /// At 60 frames a second each frame is about 16.7 ms, so the title moves about 3.3 pixels
        /// per frame and reaches -250 in about 1.25 s. The check comes before the move, so it can
        /// end slightly past -250.
        /// </summary>
        private void MovementesTitle(GameTime gameTime)
        {
            if(!start && posTitolo.X > -250)
                posTitolo.X -= 200 * (float)gameTime.ElapsedGameTime.TotalMilliseconds / 1000;
        }
    }
}
