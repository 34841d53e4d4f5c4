/*
 * One board cell: a value from 1 to 9, a top-left pixel position, and a 72×72 frame cut from the
 * horizontal strip texture "numbers". Grid writes num directly, so Update recomputes the frame
 * offset before Draw uses it. When Var.timer is at 6 seconds or less, Draw replaces the fixed pale
 * green with a colour that pulses toward red.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace HackTris.Game
{
    public class Tile
    {
        Texture2D texture;
        int posSheet;
        public int num;
        float timerBlink = 0f;
        bool blink = false;

        public Vector2 pos = new Vector2(0, 0);
        Color color = new Color();

        public Tile(ContentManager c, int value, Vector2 pos)
        {
            texture = c.Load<Texture2D>("numbers");
            num = value;
            // Value 4 starts at 72 * 3 = 216 pixels in the strip.
            posSheet = 72 * (num - 1);
            this.pos = new Vector2(pos.X, pos.Y);
        }

        public void Update(GameTime gameTime)
        {
            posSheet = 72 * (num - 1);
            TestBlink(gameTime);
        }

        public void Draw(SpriteBatch b)
        {
            //Draw utilizzato per comparazione solo se combaciano, il colore è lo stesso
            if (Var.timer > 6)
            {
                b.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, 72, 72), new Rectangle(posSheet, 0, 72, 72),
                    new Color(204, 255, 204));
            }
            //Draw che inizia a lampeggiare se ci si avvicina al tempo
            if (Var.timer <= 6)
            {
                // Uses the colour that TestBlink set in the latest Update.
                b.Draw(texture, new Rectangle((int)pos.X, (int)pos.Y, 72, 72), new Rectangle(posSheet, 0, 72, 72), color);
            }
        }

        void TestBlink(GameTime gameTime)
        {
            if (Var.timer<=6)
            {
                // cos(π·t) squared repeats every second. It is 1 at whole seconds, giving the red
                // end of the lerp, and 0 at half seconds, giving pale green.
                float intensity = (float)Math.Cos(gameTime.TotalGameTime.TotalSeconds * MathHelper.TwoPi
                    * 0.5f);
                intensity = intensity * intensity;
                color = Color.Lerp(new Color(204, 255, 204), //il verde chiaro
                    new Color(0xED, 0x20, 0x24),
                    intensity); //il rosso speciale
            }
        }

        void Blinks(GameTime gameTime)
        {
            if (Var.timer > 5)
            {
                timerBlink = 0f;
                blink = false;
            }
            if (Var.timer <= 5)
            {
                if (!blink)
                {
                    timerBlink += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (timerBlink >= 500f)
                    {
                        timerBlink = 0f;
                        blink = true;
                    }
                }
                if (blink)
                {
                    timerBlink += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (timerBlink >= 500f)
                    {
                        timerBlink = 0f;
                        blink = false;
                    }
                }
            }
        }
    }
}
