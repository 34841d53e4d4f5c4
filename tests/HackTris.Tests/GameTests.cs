/*
 * Plays one running game through its screens in the order the tests are written: press-start, the
 * main menu, a level with its tutorial, grid, pause and game over, the high-score, options and
 * credits panels, and finally Exit. All tests share the GameDriver fixture, so each one leaves the
 * game where the next one starts. A failure early on can leave later tests on the wrong screen.
 * Game state lives in the static values of Var and Scene and in private fields read by reflection.
 * Every read or write runs on the game thread through Do, Get or Until, and input comes from the
 * virtual pad or from xdotool.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using HackTris.EngineLib;
using HackTris.Game;
using Xunit;
using static HackTris.Tests.GameDriver;

namespace HackTris.Tests
{
    /// <summary>
    /// One game runs through all of these in order, from the press-start screen to Exit.
    /// </summary>
    [TestCaseOrderer("HackTris.Tests.DeclarationOrder", "HackTris.Tests")]
    public class GameTests : IClassFixture<GameDriver>
    {
        readonly GameDriver game;

        public GameTests(GameDriver game)
        {
            this.game = game;
        }

        static MainMenu Menu
        {
            get { return Scene.mainMenu; }
        }

        static Level1 Level
        {
            // Level and Pause are private static fields of Scene, read anew on every call.
            get { return Field<Level1>(typeof(Scene), "level"); }
        }

        static Grid TheGrid
        {
            get { return Field<Grid>(Level, "grid"); }
        }

        static GamePause Pause
        {
            get { return Field<GamePause>(typeof(Scene), "pause"); }
        }

        static bool PanelIn
        {
            // The menu's panel has slid into place once its X is zero or less.
            get { return Field<Vector2>(Menu, "posPannello").X <= 0f; }
        }

        /// <summary>
        /// A grid as Level1's Update builds it, made again until it has no line.
        /// </summary>
        Grid NewGrid()
        {
            // Must run on the game thread, since Update loads from the game's content manager.
            var grid = new Grid();
            do
                grid.Update(game.Game.Content, new GameTime(), new Hud());
            while (!grid.ready);
            return grid;
        }

        static List<Tile> Tiles(Grid grid)
        {
            return Field<List<Tile>>(grid, "grid");
        }

        /// <summary>
        /// A board with no line: neighbours in a row differ by 1, in a column by 2, modulo 9.
        /// </summary>
        static void Fill(List<Tile> tiles)
        {
            // Cell i sits in column i % 8 and row i / 8. Cells 0, 1 and 2 get 1, 2 and 3, cell 8
            // under cell 0 gets 3, and cell 10 gets 5.
            for (int i = 0; i < 64; i++)
                tiles[i].num = 1 + (i % 8 + 2 * (i / 8)) % 9;
        }

        int Selected()
        {
            return game.Get(() =>
            {
                int button = Field<int>(Menu, "buttonSelected");
                // Also checks the cursor sits on the selected button: Y is 76 for button 1 and 113
                // lower for each next one, so 528 for button 5.
                Assert.Equal(76f + 113f * (button - 1), Field<Vector2>(Menu, "posCursore").Y);
                return button;
            });
        }

        void Select(int button)
        {
            game.Until(() => PanelIn);
            // Only Down is pressed, which reaches any of the five buttons because the cursor
            // wraps.
            while (Selected() != button)
                game.Press(Down);
        }

        void StartGame()
        {
            // The first A starts a level from the menu and the second leaves its tutorial. The
            // method then waits for a playable grid.
            game.Until(() => PanelIn);
            game.Press(A);
            game.Press(A);
            game.Until(() => TheGrid.ready);
        }

        [Fact]
        public void StartShowsThePressStartScreenWithTheMenuMusic()
        {
            // Passes once press-start is showing and the menu music is playing; otherwise it fails
            // after the driver's default 15 seconds.
            game.Until(() => Scene.pressStart.Run() && MediaPlayer.State == MediaState.Playing);
        }

        [Fact]
        public void PressStartTakesThePadAndGamerAndLoadsTheSave()
        {
            // Writes a save as an earlier run would, then sets the values back, so the ones seen
            // after Start can only come from loading that save.
            game.Do(() =>
            {
                // What an earlier run left on the disk.
                Var.score = 40;
                Var.volume = Var.sfx = 0f;
                Var.PlayerName = Environment.UserName;
                var earlier = new Storage();
                earlier.SaveData();
                Assert.True(earlier.SaveDone);
                Var.score = 0;
                Var.volume = Var.sfx = 0.5f;
                Var.PlayerName = "Player1";
            });
            game.Press(Start);
            game.Until(() => !Scene.pressStart.Run());
            game.Do(() =>
            {
                Assert.Equal(PlayerIndex.One, Input.playerIndex);
                Assert.Equal(Environment.UserName, Input.gamer.Gamertag);
                Assert.Equal(Environment.UserName, Var.PlayerName);
                Assert.Equal(40, Var.scoreRecord);
                Assert.Equal(0f, Var.volume);
                Assert.Equal(0f, Var.sfx);
                Assert.True(Menu.Run());
            });
        }

        [Fact]
        public void MainMenuCursorMovesOverFiveButtonsAndWraps()
        {
            game.Until(() => PanelIn);
            Assert.Equal(1, Selected());
            // Five Downs visit buttons 2 to 5 and wrap back to 1; Up from 1 then wraps to 5.
            foreach (int button in new[] { 2, 3, 4, 5, 1 })
            {
                game.Press(Down);
                Assert.Equal(button, Selected());
            }
            game.Press(Up);
            Assert.Equal(5, Selected());
            game.Press(Down);
            Assert.Equal(1, Selected());
        }

        [Fact]
        public void AHeldKeyIsOnePress()
        {
            // The Down key is held through xdotool, not the pad. Once the cursor reaches 2,
            // holding the key another 300 ms must not move it further.
            game.Key("Down", true);
            game.Until(() => Field<int>(Menu, "buttonSelected") == 2);
            var held = Stopwatch.StartNew();
            game.Until(() => held.ElapsedMilliseconds > 300);
            Assert.Equal(2, Selected());
            game.Key("Down", false);
            // Releases the key and moves back to button 1 for the next test.
            game.Press(Up);
        }

        [Fact]
        public void NewGameShowsTheTutorialThenTheGrid()
        {
            // Button 1 is selected, so A leaves the menu for the loading screen, which has built
            // the level and shows the tutorial.
            game.Press(A);
            Func<int> page = () => game.Get(() => Field<int>(Field<object>(Scene.loadingScreen, "tutorial"), "n"));
            game.Do(() =>
            {
                Assert.False(Menu.Run());
                Assert.True(Scene.loadingScreen.Run());
                Assert.NotNull(Level);
            });
            // From page 0, Start turns to page 1 and A to page 2. Two Bs go back to 0, and A there
            // leaves the tutorial for the grid.
            Assert.Equal(0, page());
            game.Press(Start);
            Assert.Equal(1, page());
            game.Press(A);
            Assert.Equal(2, page());
            game.Press(B);
            game.Press(B);
            Assert.Equal(0, page());
            game.Press(A);
            Assert.False(game.Get(() => Scene.loadingScreen.Run()));
            game.Until(() => TheGrid.ready);
        }

        [Fact]
        public void ALineScoresAndAnyOtherSwapIsUndone()
        {
            // Waits for the HUD's start timer to reach 2500 before touching the board.
            game.Until(() => Field<Hud>(Level, "hud").timerStart >= 2500f);
            game.Do(() =>
            {
                List<Tile> tiles = Tiles(TheGrid);
                Fill(tiles);
                // Row 0 reads 5 5 3 with a 5 under the 3; the three cells of a line are rerolled
                // to 7, 8 and 9, which make no new line.
                tiles[0].num = tiles[1].num = 5;
                // Counting(7) makes the rerolled cells take 7, 8 and 9 in turn. A target of 30 and
                // a timer of 10 give known values to check against.
                SetField(TheGrid, "rand", new Counting(7));
                Var.targetNumber = 30;
                Var.timer = 10f;
            });
            // Right twice moves the cursor to cell 2 and A picks it. Down then swaps it with the 5
            // in cell 10, so row 0 reads 5 5 5.
            game.Press(Right);
            game.Press(Right);
            game.Press(A);
            game.Press(Down);
            int score = 0;
            float timer = 0f;
            // A is held down in one tick and checked in the next, so the line is seen while tris
            // is still set, before the grid clears it.
            game.Do(() =>
            {
                score = Var.score;
                timer = Var.timer;
                game.SetButton(A, true);
            });
            game.Do(() =>
            {
                game.SetButton(A, false);
                Assert.True(TheGrid.tris);
                // The line of 5s adds 10 to the score, takes 5 off the target of 30 and adds a
                // second to the timer.
                Assert.Equal(score + 10, Var.score);
                Assert.Equal(25, Var.targetNumber);
                Assert.Equal(timer + 1f, Var.timer);
            });

            game.Until(() => !TheGrid.tris);
            // Once the line is cleared, A, Right and A swap cells 2 and 3, which makes no line.
            // The swap is flagged wrong, both cells keep their numbers and the score stays put.
            game.Press(A);
            game.Press(Right);
            game.Press(A);
            game.Do(() =>
            {
                Assert.True(TheGrid.wrongMove);
                Assert.Equal(8, Tiles(TheGrid)[2].num);
                Assert.Equal(4, Tiles(TheGrid)[3].num);
                Assert.Equal(score + 10, Var.score);
            });

            // A and B step the grid's private target count up and back down.
            game.Press(A);
            Assert.Equal(2, game.Get(() => Field<int>(TheGrid, "target")));
            game.Press(B);
            Assert.Equal(1, game.Get(() => Field<int>(TheGrid, "target")));
        }

        [Fact]
        public void AReachedTargetScoresAndEveryFifteenLinesRaiseTheTargets()
        {
            int score = 0, min = 0, max = 0;
            game.Do(() =>
            {
                score = Var.score;
                min = Var.TARGET_MIN_RANDOM;
                max = Var.TARGET_MAX_RANDOM;
                Var.targetNumber = 0;
                // A target of 0 counts as reached, and 15 lines are enough to raise the targets;
                // both take effect within the next tick.
                Var.trisCount = 15;
                Var.timer = 10f;
            });
            game.Do(() =>
            {
                // A tick later the score is up by 20 and the line count is back to 0. Both bounds
                // are 2 higher, and the new target lies between the new minimum and one below the
                // new maximum. The timer has gained about 3 seconds, less the tick's own time.
                Assert.Equal(score + 20, Var.score);
                Assert.Equal(0, Var.trisCount);
                Assert.Equal(min + 2, Var.TARGET_MIN_RANDOM);
                Assert.Equal(max + 2, Var.TARGET_MAX_RANDOM);
                Assert.InRange(Var.targetNumber, min + 2, max + 1);
                Assert.InRange(Var.timer, 12.5f, 13f);
                Var.timer = 25f;
            });
            // A timer set to 25 reads back as 20 a tick later.
            Assert.Equal(20f, game.Get(() => Var.timer));
        }

        [Fact]
        public void PauseResumesOrAsksBeforeGoingBackToTheMenu()
        {
            // Reads the pause screen's private showExit flag, which is set while it is asking to
            // confirm going back to the menu.
            Func<bool> asking = () => game.Get(() => Field<bool>(Pause, "showExit"));
            // Start pauses and B resumes. Start then Back asks to leave, B says no and stays
            // paused, and Back then A returns to the main menu.
            game.Press(Start);
            Assert.True(game.Get(() => Pause.Run()));
            game.Press(B);
            Assert.False(game.Get(() => Pause.Run()));
            game.Press(Start);
            game.Press(Back);
            Assert.True(asking());
            game.Press(B);
            Assert.False(asking());
            Assert.True(game.Get(() => Pause.Run()));
            game.Press(Back);
            game.Press(A);
            game.Do(() =>
            {
                Assert.True(Menu.Run());
                Assert.False(Pause.Run());
            });
        }

        [Fact]
        public void TheCountdownOrTheTrialLimitEndsTheGame()
        {
            StartGame();
            // Half a second left ends the game by countdown. The game-over screen then stays up
            // for more than 4.5 seconds before the menu comes back.
            game.Do(() => Var.timer = 0.5f);
            game.Until(() => Scene.gameOver.Run());
            var shown = Stopwatch.StartNew();
            game.Until(() => Menu.Run());
            Assert.True(shown.Elapsed.TotalSeconds > 4.5);

            StartGame();
            game.Do(() => Var.score = 150);
            game.Do(() =>
            {
                Assert.True(Scene.gameOver.Run());
                Assert.True(Var.showTrial);
                Assert.Equal(0, Var.score);
            });
            game.Until(() => Menu.Run());
        }

        [Fact]
        public void ABetterScoreIsSavedAndShownInHighScore()
        {
            // A score above the record of 40 is saved and becomes the record. The file lands in
            // the storage container's folder inside the driver's save folder.
            game.Do(() => Var.score = 50);
            game.Until(() => Var.scoreRecord == 50);
            Assert.True(File.Exists(Path.Combine(game.SaveFolder, "Sidewinder Save", "savegame.sav")));
            game.Do(() =>
            {
                Var.scoreRecord = 0;
                // A fresh Storage reading the file back shows the value reached the disk, not just
                // memory.
                var next = new Storage();
                next.LoadData();
                Assert.True(next.LoadDone);
                Assert.Equal(50, Var.scoreRecord);
            });

            // Button 2 opens the high-score panel. A B pressed right after A leaves it open, and
            // once the panel's X reaches zero, B closes it.
            Select(2);
            game.Press(A);
            game.Press(B);
            Assert.True(game.Get(() => Menu.HighScoreActive));
            game.Until(() => Field<Vector2>(Menu, "posHightScoreMenu").X <= 0f);
            game.Press(B);
            Assert.False(game.Get(() => Menu.HighScoreActive));
        }

        [Fact]
        public void OptionsToggleTheMusicAndEffectsVolumes()
        {
            Select(3);
            game.Press(A);
            Assert.True(game.Get(() => Menu.OptionsActive));
            float music = game.Get(() => Var.volume), effects = game.Get(() => Var.sfx);
            // Y toggles the music volume and X the effects volume. The first turn gives 0.5 minus
            // the starting value and the second brings it back, so music loaded at 0 goes to 0.5
            // and then to 0.
            foreach (int turn in new[] { 1, 2 })
            {
                game.Press(Y);
                game.Press(X);
                game.Do(() =>
                {
                    Assert.Equal(turn == 1 ? 0.5f - music : music, Var.volume);
                    Assert.Equal(Var.volume, MediaPlayer.Volume);
                    Assert.Equal(turn == 1 ? 0.5f - effects : effects, Var.sfx);
                });
            }
            game.Press(B);
            Assert.False(game.Get(() => Menu.OptionsActive));
        }

        [Fact]
        public void CreditsOpenAndClose()
        {
            // Button 4 opens the credits and B closes them again.
            Select(4);
            game.Press(A);
            Assert.True(game.Get(() => Menu.CreditsActive));
            game.Press(B);
            Assert.False(game.Get(() => Menu.CreditsActive));
        }

        [Fact]
        public void ANewGridNeverHoldsALine()
        {
            game.Do(() =>
            {
                for (int n = 0; n < 20; n++)
                {
                    List<Tile> tiles = Tiles(NewGrid());
                    for (int a = 0; a < 8; a++)
                        for (int b = 1; b < 7; b++)
                        {
                            // For row a and middle column b, the row check uses cell a*8+b with
                            // its left and right neighbours. The column check uses cell b*8+a with
                            // the cells 8 above and below. For example, a = 0 and b = 1 checks
                            // cells 0, 1, 2 and cells 0, 8, 16.
                            int row = a * 8 + b, column = b * 8 + a;
                            Assert.False(tiles[row - 1].num == tiles[row].num && tiles[row].num == tiles[row + 1].num);
                            Assert.False(tiles[column - 8].num == tiles[column].num && tiles[column].num == tiles[column + 8].num);
                        }
                }
            });
        }

        [Fact]
        public void CheckTrisFindsRowsAndColumnsButNotAcrossARowsEdge()
        {
            game.Do(() =>
            {
                // These values are saved here and put back at the end, so the checks leave the
                // running game's values as they found them.
                int score = Var.score, target = Var.targetNumber, count = Var.trisCount;
                float timer = Var.timer;
                Grid grid = NewGrid();
                Fill(Tiles(grid));
                Call(grid, "CheckTris");
                Assert.False(grid.tris);
                // Cells 29, 30 and 31 end row 3, and cells 46, 54 and 62 end column 6, so both are
                // lines. Cells 6, 7 and 8 are the last two of row 0 and the first of row 1, which
                // must not count.
                foreach (var (cells, line) in new[] { (new[] { 29, 30, 31 }, true), (new[] { 46, 54, 62 }, true), (new[] { 6, 7, 8 }, false) })
                {
                    Fill(Tiles(grid));
                    foreach (int cell in cells)
                        Tiles(grid)[cell].num = 9;
                    // tris is cleared by hand before each check, so a result from the previous
                    // case cannot carry over.
                    grid.tris = false;
                    Call(grid, "CheckTris");
                    Assert.Equal(line, grid.tris);
                }
                Var.score = score;
                Var.targetNumber = target;
                Var.trisCount = count;
                Var.timer = timer;
            });
        }

        [Fact]
        public void TheCursorWrapsAtEachEdgeOfTheGrid()
        {
            game.Do(() =>
            {
                var grid = new Grid();
                grid.Load(game.Game.Content);
                // Left from the loaded grid's starting cell wraps to the right column at 1081, and
                // Right wraps back to 577. Up wraps to the bottom row at 575, and Down returns to
                // 71. Both spans are 504 pixels, seven steps of 72.
                foreach (var (move, x, y) in new[] { ("Left", 1081, 71), ("Right", 577, 71), ("Up", 577, 575), ("Down", 577, 71) })
                {
                    // Each move is fed in by setting Input's static flag, calling the private
                    // GetInput once and clearing the flag.
                    SetField(typeof(Input), move, true);
                    Call(grid, "GetInput");
                    SetField(typeof(Input), move, false);
                    Assert.Equal(new Vector2(x, y), Field<Vector2[]>(grid, "posTarget")[0]);
                }
            });
        }

        [Fact]
        public async Task ExitEndsTheGame()
        {
            Select(5);
            // A is held down on Exit rather than pressed. The test passes once the game thread
            // ends within 10 seconds; otherwise WaitAsync throws a TimeoutException.
            game.Do(() => game.SetButton(A, true));
            await game.Ended.WaitAsync(TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// Counts up from a first value, so rerolled cells are known.
        /// </summary>
        class Counting : Random
        {
            int next;

            public Counting(int first)
            {
                next = first;
            }

            public override int Next(int minValue, int maxValue)
            {
                // The bounds are ignored, so Counting(7) returns 7, 8, 9 and so on.
                return next++;
            }
        }
    }
}
