/*
 * Static game-wide state that the level, HUD and screens read and write directly: settings, score,
 * target, timer and trial flags.
 */
using System;

namespace HackTris.Game
{
    public class Var
    {
        public static string PlayerName = "Player1";
        //Settings:
        public static float volume = 0.5f;
        public static float sfx = 0.5f;
        //Gameplay:
        public static int score = 0;
        public static int scoreRecord = 0;
        public static int targetNumber = 0;
        public static float timer = 0;
        //Exit:
        public static bool Exit = false;
        //Trial:
        public static Boolean showTrial = false;
        public static int trisCount = 0;
        //Modes:
        public static int TARGET_MAX_RANDOM = 30;
        public static int TARGET_MIN_RANDOM = 10;
    }
}
