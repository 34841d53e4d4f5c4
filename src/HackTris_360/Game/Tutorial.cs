/*
 * Steps through 17 full-screen tutorial pages, loaded as Tutorial/0 to Tutorial/16, while the
 * loading-screen scene runs. n is the page shown, and -1 means no page.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using HackTris.EngineLib;
using HackTris.Game;
using Microsoft.Xna.Framework;

namespace HackTris_360.Game
{
    class Tutorial
    {
        Texture2D[] page = new Texture2D[17];
        int n = -1;

        public Tutorial(ContentManager c)
        {
            for (int x = 0; x < 17; x++)
            {
                page[x] = c.Load<Texture2D>("Tutorial/" + x);
            }
        }

        /// <summary>
        /// On page 0, A stops the scene and Start opens page 1. Later pages advance with A up to
        /// page 16, where A stops the scene, and go back with B. The first running frame moves n
        /// from -1 to 0.
        /// </summary>
        public void Update()
        {
            if (Scene.loadingScreen.Run())
            {
                if (n == 0)
                {
                    if (Input.A == true)
                    {
                        Scene.loadingScreen.Stop();
                        n = -1;
                    }
                    if (Input.Start)
                    {
                        n++;
                    }
                }
                if (n > 0)
                {
                    if (Input.A && n >= 16)
                    {
                        Scene.loadingScreen.Stop();
                        n = -1;
                    }
                    if (Input.A && n <= 15)
                    {
                        n++;
                    }
                    if (Input.B == true)
                    {
                        n--;
                    }
                }
                if (n == -1)
                {
                    n++;
                }
            }
            else
            {
                n = -1;
            }
        }

        public void Draw(SpriteBatch b)
        {
            // page[n] needs n between 0 and 16, which Update provides while the scene runs.
            b.Draw(page[n], new Vector2(0, 0), Color.White);
        }
    }
}
