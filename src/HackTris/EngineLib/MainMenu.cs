/*
 * Drives the title screen: a menu panel slides in from the right and a cursor picks one of five
 * buttons. A on a button starts Level1, opens the high scores, options or credits sub-screen, or
 * sets Var.Exit. Update does nothing while Scene.pressStart is running; otherwise each frame it
 * saves a beaten record, moves the panel and lets each sub-screen handle its own keys before the
 * cursor is read. The three public flags block cursor input and hide the panel, and each open
 * sub-screen holds the panel at X 600 so it slides in again when closed.
 */
namespace HackTris.EngineLib {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Media;
    using HackTris.Game;
    using HackTris_360.Game;

    public class MainMenu
    {
        /// <summary>
        /// Cleared when a level is launched; Run returns it and Start sets it again.
        /// </summary>
        private bool start = true;

        private Texture2D texturePannelloMenu;

        private Texture2D textureSfondo;

        private Texture2D textureCursore;

        /// <summary>
        /// Cursor top for button 1; each button is 113 pixels lower, so button 5 sits at 528.
        /// </summary>
        private Vector2 posCursore = new Vector2(755f, 76f);

        /// <summary>
        /// Selected button, 1 to 5, kept in step with posCursore.Y by Update.
        /// </summary>
        private int buttonSelected = 1;

        private Music song1 = new Music();

        private Vector2 posPannello = new Vector2(600f, 0f);

        private Vector2 posTitolo = new Vector2(0f, 0f);

        /// <summary>
        /// Set once the current score is saved as a record, until a new game clears it.
        /// </summary>
        private bool DataSaved;

        private Sprite optionsSprite = new Sprite();

        private Sprite bottoneRadiale = new Sprite();

        private Sprite bottoneRadiale2 = new Sprite();

        public bool OptionsActive;

        private Sprite spriteScoresBackGround = new Sprite();

        private SpriteFont fontHighScore;

        /// <summary>
        /// High score panel X; it starts off screen at 800 and slides to 0 while the panel is open.
        /// </summary>
        private Vector2 posHightScoreMenu = new Vector2(800f, 0f);

        public bool HighScoreActive;

        private Sprite spriteCredits = new Sprite();

        public bool CreditsActive;

        public void Load(ContentManager c)
        {
            Sfx.Load(c);
            this.texturePannelloMenu = c.Load<Texture2D>("MainMenu/pannello menu");
            this.posPannello = new Vector2(600f, 0f);
            this.textureSfondo = c.Load<Texture2D>("titolo");
            this.textureCursore = c.Load<Texture2D>("MainMenu/cursore");
            this.song1.Load(c, "Music/ingame01");
            this.song1.Play(true, Var.volume);
            this.optionsSprite.LoadContent(c, "MainMenu/options");
            this.bottoneRadiale.LoadContent(c, "MainMenu/bottone radiale");
            this.bottoneRadiale2.LoadContent(c, "MainMenu/bottone radiale");
            this.spriteScoresBackGround.LoadContent(c, "MainMenu/highscore panel");
            this.fontHighScore = c.Load<SpriteFont>("TexasLed_score");
            this.spriteCredits.LoadContent(c, "MainMenu/credits");
        }

        public void Update(ContentManager c, GameTime gameTime)
        {
            // Nothing on the menu reacts until the press start screen has finished.
            if (Scene.pressStart.Run()) { return; }

            this.SaveGame();
            this.MovementsPannello(gameTime);
            // Sub-screens run before the cursor block, so a flag they set or clear this frame
            // already gates it: pressing A on button 3 opens options here, and the block below
            // then skips.
            this.OptionsUpdate();
            this.HighScoresUpdate(gameTime);
            this.CreditsUpdate();
            // Cursor and buttons respond only once the panel has reached X 0 and no sub-screen is
            // open; Draw shows the cursor under the same test.
            if (this.posPannello.X <= 0f && !this.OptionsActive && !this.HighScoreActive && !this.CreditsActive)
            {
                if (Input.Down || Input.ThumbStick_Left_Down())
                {
                    Sfx.beep.Play(Var.sfx, 0f, 0f);
                    this.posCursore.Y += 113f;
                    this.buttonSelected++;
                    // Wraps down from the last button: from button 5, Y 528 becomes 641 and the
                    // count 6, so both reset to button 1 at 76.
                    if (this.buttonSelected >= 6)
                    {
                        this.posCursore.Y = 76f;
                        this.buttonSelected = 1;
                    }
                }
                if (Input.Up || Input.ThumbStick_Left_Up())
                {
                    Sfx.beep.Play(Var.sfx, 0f, 0f);
                    this.posCursore.Y -= 113f;
                    this.buttonSelected--;
                    if (this.buttonSelected <= 0)
                    {
                        // Wraps up from the first button to button 5 at 76 + 4 * 113 = 528.
                        this.posCursore.Y = 528f;
                        this.buttonSelected = 5;
                    }
                }
                if (Input.A && this.buttonSelected == 1)
                {
                    Sfx.a.Play(Var.sfx, 0f, 0f);
                    this.start = false;
                    this.song1.Stop();
                    // Launching the level clears start and stops the menu music; the score is
                    // zeroed and DataSaved cleared so a new record from this game can be saved.
                    Scene.LoadLevel(c, gameTime, new Level1(), 2500);
                    Var.score = 0;
                    this.DataSaved = false;
                }
                if (Input.A && this.buttonSelected == 2)
                {
                    Sfx.a.Play(Var.sfx, 0f, 0f);
                    this.HighScoreActive = true;
                }
                if (Input.A && this.buttonSelected == 4)
                {
                    Sfx.a.Play(Var.sfx, 0f, 0f);
                    this.CreditsActive = true;
                }
                if (Input.A && this.buttonSelected == 5)
                {
                    Sfx.a.Play(Var.sfx, 0f, 0f);
                    Var.Exit = true;
                }
            }
        }

        public void Draw(SpriteBatch b)
        {
            b.Draw(this.textureSfondo, new Vector2(0f, 0f), Color.White);
            if (!this.OptionsActive && !this.HighScoreActive && !this.CreditsActive)
            {
                b.Draw(this.texturePannelloMenu, this.posPannello, Color.White);
            }
            if (this.posPannello.X <= 0f && !this.OptionsActive && !this.HighScoreActive && !this.CreditsActive)
            {
                b.Draw(this.textureCursore, this.posCursore, new Color(1f, 1f, 1f, 0.4f));
            }
            this.OptionsDraw(b);
            this.HighScoresDraw(b);
            this.CreditsDraw(b);
        }

        public void Start()
        {
            // Sets buttonSelected back to 1, parks the panel at 600 so it slides in again, and
            // restarts the menu music after stopping whatever MediaPlayer was playing.
            this.start = true;
            this.buttonSelected = 1;
            this.posPannello = new Vector2(600f, 0f);
            MediaPlayer.Stop();
            this.song1.Play(true, Var.volume);
        }

        public bool Run()
        {
            var result = false;
            if (this.start)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        private void MovementsPannello(GameTime gameTime)
        {
            if (this.posPannello.X > 0f)
            {
                // Moves left 600 pixels per second of frame time, about 10 pixels a frame at 60
                // frames a second; it can stop slightly below 0, which the <= 0 tests allow.
                this.posPannello.X -= 600f * (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
        }

        public void OptionsUpdate()
        {
            if (this.OptionsActive)
            {
                // Holding the panel at 600 while options are open makes it slide in again once
                // they close.
                this.posPannello.X = 600f;
                if (Input.Y)
                {
                    int volumeChange = 0;
                    // Y toggles music volume between 0.5 and 0 and applies it to MediaPlayer at
                    // once; any other value, such as 1, maps to no case and stays as it is.
                    if (Var.volume == 0.5f && volumeChange == 0)
                    {
                        volumeChange = 1;
                    }
                    if (Var.volume == 0f && volumeChange == 0)
                    {
                        volumeChange = 2;
                    }
                    switch (volumeChange)
                    {
                        case 1:
                            Var.volume = 0f;
                            MediaPlayer.Volume = Var.volume;
                            break;
                        case 2:
                            Var.volume = 0.5f;
                            MediaPlayer.Volume = Var.volume;
                            break;
                    }
                }
                if (Input.X)
                {
                    int sfxChange = 0;
                    // X toggles the effects volume the same way; it takes effect at the next Sfx
                    // play, which reads Var.sfx.
                    if (Var.sfx == 0.5f && sfxChange == 0)
                    {
                        sfxChange = 1;
                    }
                    if (Var.sfx == 0f && sfxChange == 0)
                    {
                        sfxChange = 2;
                    }
                    switch (sfxChange)
                    {
                        case 1:
                            Var.sfx = 0f;
                            break;
                        case 2:
                            Var.sfx = 0.5f;
                            break;
                    }
                }
            }
            // Options open on A over button 3 only once the panel has arrived.
            if (Input.A && this.buttonSelected == 3 && this.posPannello.X <= 0f)
            {
                Sfx.a.Play(Var.sfx, 0f, 0f);
                this.OptionsActive = true;
            }
            if (this.OptionsActive && Input.B)
            {
                Sfx.b.Play(Var.sfx, 0f, 0f);
                this.OptionsActive = false;
            }
        }

        /// <summary>
        /// Dials point at -30 degrees for volume 1, 30 for volume 0, and 0 otherwise; the toggles
        /// above set 0.5, which shows as 0.
        /// </summary>
        public void OptionsDraw(SpriteBatch b)
        {
            float angle = 0f;
            float angle2 = 0f;
            if (this.OptionsActive)
            {
                b.Draw(this.optionsSprite.texture, new Vector2(0f, -75f), Color.White);
                if (Var.volume == 1f)
                {
                    angle = MathHelper.ToRadians(-30f);
                }
                if (Var.volume == 0f)
                {
                    angle = MathHelper.ToRadians(30f);
                }
                if (Var.sfx == 1f)
                {
                    angle2 = MathHelper.ToRadians(-30f);
                }
                if (Var.sfx == 0f)
                {
                    angle2 = MathHelper.ToRadians(30f);
                }
                // The origin at the texture centre makes each dial turn about its middle; the
                // dials are drawn at X 600, with Y 245 for music and 340 for effects.
                b.Draw(this.bottoneRadiale.texture, new Vector2(600f, 245f), null, Color.White, angle, new Vector2(this.bottoneRadiale.texture.Width / 2, this.bottoneRadiale.texture.Height / 2), 1.0f, SpriteEffects.None, 0.0f);
                b.Draw(this.bottoneRadiale2.texture, new Vector2(600f, 340f), null, Color.White, angle2, new Vector2(this.bottoneRadiale2.texture.Width / 2, this.bottoneRadiale2.texture.Height / 2), 1.0f, SpriteEffects.None, 0.0f);
            }
        }

        public void HighScoresUpdate(GameTime gameTime)
        {
            if (this.HighScoreActive)
            {
                this.posPannello.X = 600f;
                if (this.posHightScoreMenu.X > 0f)
                {
                    // Milliseconds over 1000 gives seconds, so the panel moves 500 pixels per
                    // second and takes 1.6 seconds from 800 to 0.
                    this.posHightScoreMenu.X -= 500f * (float)gameTime.ElapsedGameTime.TotalMilliseconds / 1000f;
                    return;
                }
            }
            else
            {
                // Reset while closed so the panel slides in from the right on each opening.
                this.posHightScoreMenu = new Vector2(800f, 0f);
            }
        }

        public void HighScoresDraw(SpriteBatch b)
        {
            if (this.HighScoreActive)
            {
                b.Draw(this.spriteScoresBackGround.texture, this.posHightScoreMenu, Color.White);
                // The gamertag and record move with the panel by following its X plus 655; a null
                // gamertag is drawn as an empty string.
                b.DrawString(this.fontHighScore, Input.gamer.Gamertag ?? "", new Vector2(this.posHightScoreMenu.X + 655f, 120f), Color.White);
                b.DrawString(this.fontHighScore, Var.scoreRecord.ToString(), new Vector2(this.posHightScoreMenu.X + 655f, 170f), Color.White);
                // Closing is read in Draw, not Update, and only after the panel has fully slid in.
                if (Input.B && this.posHightScoreMenu.X <= 0f)
                {
                    Sfx.b.Play(Var.sfx, 0f, 0f);
                    this.HighScoreActive = false;
                }
            }
        }

        private void CreditsUpdate()
        {
            if (this.CreditsActive)
            {
                this.posPannello.X = 600f;
                if (Input.B)
                {
                    Sfx.b.Play(Var.sfx, 0f, 0f);
                    this.CreditsActive = false;
                }
            }
        }

        private void CreditsDraw(SpriteBatch b)
        {
            if (this.CreditsActive)
            {
                b.Draw(this.spriteCredits.texture, new Vector2(0f, 0f), Color.White);
            }
        }

        private void SaveGame()
        {
            // Runs every frame: while the score beats the record and is not yet saved, it asks
            // Scene.storage to save, and until SaveDone reports true the request repeats on later
            // frames.
            if (Var.score > Var.scoreRecord && !this.DataSaved)
            {
                Scene.storage.SaveData();
                if (Scene.storage.SaveDone)
                {
                    // On success the record takes the new score, and SaveDone is cleared so the
                    // next save can report again.
                    this.DataSaved = true;
                    Var.scoreRecord = Var.score;
                    Scene.storage.SaveDone = false;
                }
            }
        }
    }
}
