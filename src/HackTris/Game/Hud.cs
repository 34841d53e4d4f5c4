/*
 * Draws the score, countdown and target count from Var, and times the full-screen overlays that
 * follow Grid's events. After a 2500 ms start sequence, Update lowers Var.timer by elapsed
 * seconds, except while a match or wrong-move overlay is up. Each overlay lasts 1500 ms and ends
 * by clearing the Grid flag that caused it. Grid in turn waits on timerStart before taking input.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using HackTris.EngineLib;
using HackTris_360.Game;

namespace HackTris.Game
{
    public class Hud
    {
        SpriteFont fontScore, fontTimer, fontTargetNumber;
        Vector2 posScore = new Vector2(140, 130);
        Random rand = new Random();
        Sprite spriteWrongMove = new Sprite();
        Sprite spriteTris = new Sprite();
        Sprite spriteNewTarget = new Sprite();
        Sprite spriteStart = new Sprite();

        float timerWrongMove = 0f;
        float timerTris = 0f;
        float timerNewTarget = 0f;
        bool DisplayNewTarget = false;
        public float timerStart = 0f;
        float timerStartBlink = 0f;

        Points points;

        public void Load(ContentManager c)
        {
            fontScore = c.Load<SpriteFont>("TexasLed_score");
            fontTimer = c.Load<SpriteFont>("TexasLed_timer");
            fontTargetNumber = c.Load<SpriteFont>("TexasLed_score");
            // Gives a value from 11 to 39. Grid.Update writes 10 each time it builds a board, so
            // this value lasts only until then.
            Var.targetNumber = 10 + rand.Next(1, 30);
            spriteWrongMove.LoadContent(c, "wrongmove");
            spriteTris.LoadContent(c, "tris");
            spriteNewTarget.LoadContent(c, "newtargetnumber");
            spriteStart.LoadContent(c, "start");
            
            points = new Points(c);
        }

        public void Update(GameTime gameTime, Grid grid)
        {
            // Points sees this frame's flags before the code below may clear them.
            points.Update(gameTime, grid.tris, DisplayNewTarget);

            // Both start timers stop growing once timerStart reaches 2500 ms.
            if (timerStart < 2500f)
            {
                timerStart += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                timerStartBlink += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            }
            if (!grid.tris && !grid.wrongMove && timerStart >= 2500f)
            {
                Var.timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            // The board is hidden during this overlay too, because Grid skips drawing while
            // wrongMove is set.
            if (grid.wrongMove)
            {
                timerWrongMove += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timerWrongMove >= 1500f)
                {
                    grid.wrongMove = false;
                    timerWrongMove = 0f;
                }
            }
            // Reaching the target shows the new-target overlay instead of the tris one, and the
            // end of that overlay also clears grid.tris.
            if (Var.targetNumber <= 0 && grid.ready)
            {
                DisplayNewTarget = true;
            }
            if (DisplayNewTarget)
            {
                timerNewTarget += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timerNewTarget >= 1500f)
                {
                    DisplayNewTarget = false;
                    timerNewTarget = 0f;
                    grid.tris = false;
                }
            }
            if (grid.tris && !DisplayNewTarget)
            {
                timerTris += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timerTris >= 1500f)
                {
                    timerTris = 0f;
                    grid.tris = false;
                }
            }
        }

        public void Draw(SpriteBatch b)
        {
            b.DrawString(fontScore, Var.score.ToString(), posScore, new Color(204, 255, 204));
            // The countdown is pale green below 20 seconds and red from 20 up.
            if (Var.timer < 20)
            {
                b.DrawString(fontTimer, ((int)Var.timer).ToString(), new Vector2(350, 345), new Color(204, 255, 204));
            }
            if (Var.timer >= 20)
            {
                b.DrawString(fontTimer, ((int)Var.timer).ToString(), new Vector2(350, 345), new Color(0xFF, 0, 0));
            }
            b.DrawString(fontScore, Var.targetNumber.ToString(), new Vector2(180, 390), new Color(204, 255, 204));
            // Each overlay is drawn while its timer is running.
            if (timerWrongMove > 0f)
            {
                b.Draw(spriteWrongMove.texture, new Vector2(0, 0), Color.White);
            }
            if (timerTris > 0f)
            {
                b.Draw(spriteTris.texture, new Vector2(0, 0), Color.White);
            }
            if (DisplayNewTarget)
            {
                b.Draw(spriteNewTarget.texture, new Vector2(0, 0), Color.White);
            }
            // The start image is solid for the first 1000 ms, then shown while timerStartBlink is
            // between 100 and 300 ms. That cycle is reset here in Draw.
            if (timerStart < 1000f)
            {
                b.Draw(spriteStart.texture, new Vector2(0, 0), Color.White);
            }
            if (timerStart <= 2500f && timerStartBlink >= 100f)
            {
                b.Draw(spriteStart.texture, new Vector2(0, 0), Color.White);
                if (timerStartBlink >= 300f)
                {
                    timerStartBlink = 0f;
                }
            }

            points.Draw(b);
        }
    }
}
