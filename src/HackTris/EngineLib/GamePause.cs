/*
 * Runs the in-game pause overlay with two flags: start marks the game as paused, and showExit
 * marks the quit confirmation shown on top of it. Update moves between not paused, paused and
 * confirming in response to Input presses, and plays a sound at the Var.sfx volume on each change.
 * Confirming restarts Scene.mainMenu and deletes the given level. Draw and Run both read start, so
 * nothing is drawn once the pause is left.
 */
namespace HackTris.EngineLib {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using HackTris.Game;
    using HackTris_360.Game;

    public class GamePause
    {
        private Texture2D spriteScreen;
        private Sprite spriteExit = new Sprite();
        private bool showExit;
        private bool start;

        public void Load(ContentManager c)
        {
            this.spriteScreen = c.Load<Texture2D>("pause");
            this.spriteExit.LoadContent(c, "confirm");
        }

        public void Update(GameTime gameTime, Level l)
        {
            if (Input.Start && !this.showExit && !start)
            {
                Sfx.b.Play(Var.sfx, 0f, 0f);
                this.start = true;
                // Clearing the press stops the paused block below from reading this same Start as
                // a resume in this frame.
                Input.Start = false;
            }
            if (this.start && !this.showExit)
            {
                if (Input.B || Input.Start)
                {
                    Sfx.b.Play(Var.sfx, 0f, 0f);
                    this.start = false;
                }
                // Back opens the confirmation; from then on only A and B in the showExit block are
                // read.
                if (Input.Back)
                {
                    Sfx.a.Play(Var.sfx, 0f, 0f);
                    this.showExit = true;
                }
            }
            if (this.showExit)
            {
                if (Input.A)
                {
                    Sfx.a.Play(Var.sfx, 0f, 0f);
                    Scene.mainMenu.Start();
                    Scene.DeleteLevel(l);
                    this.start = false;
                    this.showExit = false;
                }
                // B only closes the confirmation and leaves start set, so the pause screen shows
                // again.
                if (Input.B)
                {
                    Sfx.b.Play(Var.sfx, 0f, 0f);
                    this.showExit = false;
                }
            }
        }

        public void Draw(SpriteBatch b)
        {
            if (Run())
            {
                if (!this.showExit)
                {
                    b.Draw(this.spriteScreen, new Vector2(0f, 0f), Color.White);
                }
                else
                {
                    b.Draw(this.spriteExit.texture, new Vector2(0f, 0f), Color.White);
                }
            }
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
    }
}
