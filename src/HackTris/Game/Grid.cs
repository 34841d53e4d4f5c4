/*
 * Runs the 8×8 number board. It fills 64 tiles with values 1 to 9 and lets the player pick one
 * cell and swap it with another. A swap is kept only when a board check then finds a horizontal or
 * vertical run of three equal values. Tiles sit in one row-major list, and each cursor is a pixel
 * position that is turned back into a list index. Scored runs update the shared Var score, timer
 * and target through TrisDone. Hud clears the public tris and wrongMove flags, and its timerStart
 * gates input here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using HackTris.EngineLib;
using HackTris_360.Game;

namespace HackTris.Game
{
    public class Grid
    {
        Random rand = new Random();
        /// <summary>
        /// Row-major order: index = row * 8 + column. The list is empty while a rejected board
        /// waits to be rebuilt.
        /// </summary>
        List<Tile> grid = new List<Tile>();
        Texture2D texture;
        Texture2D[] textureTarget = new Texture2D[2];
        /// <summary>
        /// Top-left pixels of the two cursors. Cells are 72 pixels apart starting at (577, 71), so
        /// 1153 and 647 are the first coordinates past the board.
        /// </summary>
        Vector2[] posTarget = new Vector2[2];
        public bool tris, ready, wrongMove;
        /// <summary>
        /// 0 while the board is being built, 1 with one cursor, and 2 once a cell is picked and the
        /// second cursor moves.
        /// </summary>
        int target = 1;
        float timerBlink = 0f;
        int blinkCounter = 5;
        bool blink;

        public void Load(ContentManager c)
        {
            texture = c.Load<Texture2D>("griglia3");
            textureTarget[0] = c.Load<Texture2D>("selezione");
            textureTarget[1] = c.Load<Texture2D>("selezione");
            posTarget[0] = new Vector2(577, 71);//1153,647
        }

        public void Update(ContentManager c, GameTime gameTime, Hud hud)
        {
            // A board containing a run is discarded, so this repeats on later frames until one is
            // accepted. The Var resets come after GenerateGrid so that any changes TrisDone made
            // during generation are wiped.
            if (!ready)
            {
                //generazione griglia
                GenerateGrid(c);
                Var.score = 0;
                Var.timer = 30f;
                Var.trisCount = 0;
                Var.TARGET_MAX_RANDOM = 30;
                Var.TARGET_MIN_RANDOM = 10;
                Var.targetNumber = 10;
                target = 0;
            }
            if (ready)
            {
                //se il gioco è cominciato ed il tempo è zero allora il game va in gameover
                if (Var.timer > 0 && !tris)
                {
                    if (hud.timerStart >= 2500f)
                    {
                        GetInput();
                    }
                    for (int n = 0; n < grid.Count(); n++)
                    {
                        grid[n].Update(gameTime);
                    }
                }
            }
            if (ready && target == 0)
            {
                target = 1;
            }
            // Game over plays five 600 ms cycles, showing the board for the first 300 ms of each.
            // The last cycle ends with blink false, so the board stays hidden afterwards.
            if (Scene.gameOver.Run())
            {
                if (blinkCounter > 0)
                {
                    timerBlink += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (timerBlink >= 0f && timerBlink < 300f)
                    {
                        blink = true;
                    }
                    if (timerBlink >= 300f)
                    {
                        blink = false;
                    }
                    if (timerBlink >= 600f)
                    {
                        timerBlink = 0f;
                        blinkCounter--;
                    }
                }
            }
        }

        public void Draw(SpriteBatch b, Hud hud)
        {
            b.Draw(texture, new Vector2(0, 0), Color.White);
            // During play the board stays hidden until Hud's start sequence ends, and also while
            // the wrong-move overlay is up.
            if (!Scene.gameOver.Run() && ready && hud.timerStart >= 2500f && !wrongMove)
            {
                for (int n = 0; n < grid.Count(); n++)
                {
                    grid[n].Draw(b);
                }
                if (target == 1 || target == 2)
                {
                    // Cursor 0 is drawn faint grey. The second cursor is faint red during play and
                    // grey during the game-over blink.
                    b.Draw(textureTarget[0], posTarget[0], new Color(0.75f, 0.75f, 0.75f, 0.1f));
                }
                if (target == 2)
                {
                    b.Draw(textureTarget[1], posTarget[1], new Color(0.75f, 0f, 0f, 0.1f));
                }
            }
            if (Scene.gameOver.Run() && blink)
            {
                for (int n = 0; n < grid.Count(); n++)
                {
                    grid[n].Draw(b);
                }
                if (target == 1 || target == 2)
                {
                    b.Draw(textureTarget[0], posTarget[0], new Color(0.75f, 0.75f, 0.75f, 0.1f));
                }
                if (target == 2)
                {
                    b.Draw(textureTarget[1], posTarget[1], new Color(0.75f, 0.75f, 0.75f, 0.1f));
                }
            }
        }

        void GetInput()
        {
            if (Input.A)
            {
                // Pinning a cell starts the second cursor on that same cell. The next test then
                // sees equal positions, so nothing swaps until that cursor moves.
                if (target == 1)
                {
                    Sfx.a.Play(Var.sfx, 0, 0);
                    target = 2;
                    posTarget[1] = posTarget[0];
                }
                if (target == 2)
                {
                    if (posTarget[1].X != posTarget[0].X || posTarget[1].Y != posTarget[0].Y)
                    {
                        target = 1;
                        // Pixel to index: (649, 143) gives row (143 - 71) / 72 = 1 and column (649
                        // - 577) / 72 = 1, so index 9.
                        int s1 =  grid[(int)(((posTarget[0].Y - 71) / 72) * 8 + (posTarget[0].X - 577) / 72)].num;
                        int s2 = grid[(int)(((posTarget[1].Y - 71) / 72) * 8 + (posTarget[1].X - 577) / 72)].num;
                        grid[(int)(((posTarget[0].Y - 71) / 72) * 8 + (posTarget[0].X - 577) / 72)].num = s2;
                        grid[(int)(((posTarget[1].Y - 71) / 72) * 8 + (posTarget[1].X - 577) / 72)].num = s1;

                        //verifico tris
                        CheckTris();

                        //se non è tris
                        if (!tris)
                        {
                            // With no run, the two values are put back. With a run, CheckTris has
                            // already rerolled the matched tiles, so the swap stands.
                            Sfx.wrongMove.Play(Var.sfx, 0, 0);
                            wrongMove = true;
                            grid[(int)(((posTarget[0].Y - 71) / 72) * 8 + (posTarget[0].X - 577) / 72)].num = s1;
                            grid[(int)(((posTarget[1].Y - 71) / 72) * 8 + (posTarget[1].X - 577) / 72)].num = s2;
                        }
                    }
                }
            }
            if (Input.B)
            {
                if (target == 2)
                {
                    target = 1;
                    Sfx.b.Play(Var.sfx, 0, 0);
                }
            }

            // Moves the active cursor one column. From the last column (1081) it reaches 1153 and
            // wraps to 577. The other directions wrap the same way: 577 to 1081, 71 to 575, and
            // 575 to 71.
            if (Input.Right || Input.ThumbStick_Left_Right())
            {
                Sfx.beep.Play(Var.sfx, 0, 0);
                if (target == 1 && posTarget[0].X + 72 <= 1153)
                {
                    posTarget[0].X += 72;
                }
                if (posTarget[0].X >= 1153)
                {
                    posTarget[0].X = 577;
                }
                if (target == 2 && posTarget[1].X + 72 <= 1153)
                {
                    posTarget[1].X += 72;
                }
                if (posTarget[1].X >= 1153)
                {
                    posTarget[1].X = 577;
                }
            }
            if (Input.Left || Input.ThumbStick_Left_Left())
            {
                Sfx.beep.Play(Var.sfx, 0, 0);
                if (target == 1 && posTarget[0].X >= 577)
                {
                    posTarget[0].X -= 72;
                }
                if (posTarget[0].X < 577)
                {
                    posTarget[0].X = 1081;
                }
                if (target == 2 && posTarget[1].X >= 577)
                {
                    posTarget[1].X -= 72;
                }
                if (posTarget[1].X < 577)
                {
                    posTarget[1].X = 1081;
                }
            }
            if (Input.Up || Input.ThumbStick_Left_Up())
            {
                Sfx.beep.Play(Var.sfx, 0, 0);
                if (target == 1 && posTarget[0].Y >= 71)
                {
                    posTarget[0].Y -= 72;
                }
                if (posTarget[0].Y < 71)
                {
                    posTarget[0].Y = 575;
                }
                if (target == 2 && posTarget[1].Y >= 71)
                {
                    posTarget[1].Y -= 72;
                }
                if (posTarget[1].Y < 71)
                {
                    posTarget[1].Y = 575;
                }
            }
            if (Input.Down || Input.ThumbStick_Left_Down())
            {
                Sfx.beep.Play(Var.sfx, 0, 0);
                if (target == 1 && posTarget[0].Y <= 647)
                {
                    posTarget[0].Y += 72;
                }
                if (posTarget[0].Y >= 647)
                {
                    posTarget[0].Y = 71;
                }
                if (target == 2 && posTarget[1].Y <= 647)
                {
                    posTarget[1].Y += 72;
                }
                if (posTarget[1].Y >= 647)
                {
                    posTarget[1].Y = 71;
                }
            }
        }

        /// <summary>
        /// Random.Next(1, 10) gives values 1 to 9. A board holding a run is cleared and ready stays
        /// false; only a run-free board becomes ready.
        /// </summary>
        void GenerateGrid(ContentManager c)
        {
            for (int n1 = 0; n1 < 8; n1++)
            {
                for (int n2 = 0; n2 < 8; n2++)
                {
                    grid.Add(new Tile(c, rand.Next(1, 10),
                        new Vector2(577 + 72 * n2, 71 + 72 * n1)));
                }
            }
            //verifiche tris
            CheckTris();

            //cancello la griglia e la rigenero
            if (tris)
            {
                DeleteGrid();
                tris = false;
                ready = false;
            }
            else
            {
                ready = true;
            }
        }

        void DeleteGrid()
        {
            grid.Clear();
        }

        /// <summary>
        /// If the rebuilt board is accepted here, ready is already true, so Update's reset of
        /// score, timer and target does not run.
        /// </summary>
        public void Reset(ContentManager c)
        {
            ready = false;
            blinkCounter = 5;
            DeleteGrid();
            GenerateGrid(c);
        }

        /// <summary>
        /// Tests columns 1–6 of each row, then rows 1–6 of each column, against both neighbours
        /// along the line; for example, row 2, column 3 compares indices 18, 19 and 20. A match
        /// rerolls all three tiles and scores the matched value. Later cells are compared against
        /// the new values, so a longer run is broken up by the reroll, and rerolled values can form
        /// new runs that are scored in the same scan.
        /// </summary>
        void CheckTris()
        {
            //orizzontale
            for (int n = 0; n < 8; n++)
            {
                for (int n1 = 0; n1 < 8; n1++)
                {
                    if (n1 <= 6 && n1 >= 1 && grid[(n * 8) + n1].num == grid[(n * 8) + n1 + 1].num &&
                        grid[(n * 8) + n1].num == grid[(n * 8) + n1 - 1].num)
                    {
                        int t = grid[(n * 8) + n1].num;
                        grid[(n * 8) + n1].num = rand.Next(1, 10);
                        grid[(n * 8) + n1 + 1].num = rand.Next(1, 10);
                        grid[(n * 8) + n1 - 1].num = rand.Next(1, 10);

                        TrisDone(t);
                    }
                }
            }
            //verticale
            for (int n = 0; n < 8; n++)
            {
                for (int n1 = 0; n1 < 8; n1++)
                {
                    if (n1 <= 6 && n1 >= 1 && grid[(n1 * 8) + n].num == grid[((n1 + 1) * 8) + n].num &&
                        grid[(n1 * 8) + n].num == grid[((n1 - 1) * 8) + n].num)
                    {
                        int t = grid[(n1 * 8) + n].num;
                        grid[(n1 * 8) + n].num = rand.Next(1, 10);
                        grid[((n1 + 1) * 8) + n].num = rand.Next(1, 10);
                        grid[((n1 - 1) * 8) + n].num = rand.Next(1, 10);

                        TrisDone(t);
                    }
                }
            }
        }

        /// <summary>
        /// Each run adds 10 points and one trisCount, subtracts the matched value from
        /// targetNumber, and adds a second while the target stays positive. Example: with target
        /// 10, a run of 7s leaves 3 and plays the tris sound; a later run of 4s leaves -1 and plays
        /// the new-target sound. Runs found before the board is ready play no sound.
        /// </summary>
        void TrisDone(int nTris)
        {
            tris = true;
            Var.trisCount++;
            Var.score += 10;
            Var.targetNumber -= nTris;
            if (Var.targetNumber > 0)
            {
                Var.timer++;
            }
            if (ready)
            {
                if (Var.targetNumber > 0)
                {
                    Sfx.tris.Play(Var.sfx, 0, 0);
                }
                if (Var.targetNumber <= 0)
                {
                    Sfx.newTarget.Play(Var.sfx, 0, 0);
                }
            }
        }
    }
}
