/*
 * Shows the bonus popups: 10 points and 1 second for a tris, 20 points and 3 seconds for a new
 * target. Update gets both flags each frame. With both false it puts the popups back at their
 * start place, size and full opacity; while tris is true it moves them up, grows them and fades
 * them. Only tris drives that motion, so a new target alone shows its pair without moving.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using HackTris.EngineLib;
using HackTris.Game;

namespace HackTris_360.Game
{
    class Points
    {
        //Sprites:
        Sprite spriteScore_10 = new Sprite();
        Sprite spriteScore_20 = new Sprite();
        Sprite spriteTimer_1 = new Sprite();
        Sprite spriteTimer_3 = new Sprite();

        //Vectors:
        Vector2 posScore = new Vector2(0, 0);
        Vector2 posTimer = new Vector2(0, 0);

        Vector2 sizeScore = new Vector2(144, 72);
        Vector2 sizeTimer = new Vector2(216, 72);
        /// <summary>
        /// Used for all four colour channels, so the popup fades from 1 at 0.2 per second and is
        /// gone after about 5 s.
        /// </summary>
        float alpha = 1;
        int speed = 40;

        //Boolean:
        Boolean tris;
        Boolean newTarget;

        public Points(ContentManager c)
        {
            spriteScore_10.LoadContent(c, "Points/10 points");
            spriteScore_20.LoadContent(c, "Points/20 points");
            spriteTimer_1.LoadContent(c, "Points/1 sec");
            spriteTimer_3.LoadContent(c, "Points/3 sec");
        }
        public void Update(GameTime gameTime, Boolean tris, Boolean newTarget)
        {
            this.tris = tris;
            this.newTarget = newTarget;

            if (!tris && !newTarget)
            {
                posScore = new Vector2(208, 120);
                posTimer = new Vector2(326, 339);

                sizeScore = new Vector2(144, 72);
                sizeTimer = new Vector2(216, 72);
                alpha = 1;
            }

            if (tris)
            {
                //Position:
                posScore.Y -= speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                posTimer.Y -= speed * (float)gameTime.ElapsedGameTime.TotalSeconds;

                //Size:
                sizeScore.X += speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                sizeTimer.X += speed * (float)gameTime.ElapsedGameTime.TotalSeconds;

                sizeScore.Y += speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                sizeTimer.Y += speed * (float)gameTime.ElapsedGameTime.TotalSeconds;

                //Alpha
                alpha -= 0.2f * (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
        }
        public void Draw(SpriteBatch b)
        {
            // When both flags are set, only the new-target pair is drawn.
            if (tris && !newTarget)
            {
                // Drawing into a rectangle scales the texture to the animated size.
                b.Draw(spriteScore_10.texture, new Rectangle((int)posScore.X, (int)posScore.Y, (int)sizeScore.X, (int)sizeScore.Y), new Color(alpha, alpha, alpha, alpha));
                b.Draw(spriteTimer_1.texture, new Rectangle((int)posTimer.X, (int)posTimer.Y, (int)sizeTimer.X, (int)sizeTimer.Y), new Color(alpha, alpha, alpha, alpha));
            }
            if(newTarget)
            {
                b.Draw(spriteScore_20.texture, new Rectangle((int)posScore.X, (int)posScore.Y, (int)sizeScore.X, (int)sizeScore.Y), new Color(alpha, alpha, alpha, alpha));
                b.Draw(spriteTimer_3.texture, new Rectangle((int)posTimer.X, (int)posTimer.Y, (int)sizeTimer.X, (int)sizeTimer.Y), new Color(alpha, alpha, alpha, alpha));
            }
        }
    }
}
