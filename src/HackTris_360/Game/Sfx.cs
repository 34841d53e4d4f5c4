/*
 * Loads the menu and gameplay sound effects into static fields once, so any class can play them.
 * GameOver and PressStartScreen do this with Play(Var.sfx, 0, 0), which means that volume, no
 * pitch shift and centre pan.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HackTris_360.Game
{
    public class Sfx
    {
        //Menu:
        public static SoundEffect beep;
        public static SoundEffect a;
        public static SoundEffect b;
        
        //Game:
        public static SoundEffect newTarget;
        public static SoundEffect tris;
        public static SoundEffect wrongMove;
        public static SoundEffect gameOver;

        /// <summary>
        /// Must run before any effect is played; until then each field is null.
        /// </summary>
        public static void Load(ContentManager c)
        {
            beep = c.Load<SoundEffect>("Sfx/sfx selezione");
            a = c.Load<SoundEffect>("Sfx/sfx a");
            b = c.Load<SoundEffect>("Sfx/sfx b");
            
            newTarget = c.Load<SoundEffect>("Sfx/sfx new target");
            tris = c.Load<SoundEffect>("Sfx/sfx tris");
            wrongMove = c.Load<SoundEffect>("Sfx/sfx wrong move");
            gameOver = c.Load<SoundEffect>("Sfx/sfx game over");
        }
    }
}
