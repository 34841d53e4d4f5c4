using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using HackTris.EngineLib;

namespace HackTris.Game
{
    /// <summary>
    /// The only game level: it plays the grid, applies the timer limits, difficulty steps, target
    /// resets and the trial score cap.
    /// </summary>
    public class Level1 : Level
    {
        //Var:
        Texture2D texture; 

        //Class:
        Input input = new Input();
        Grid grid = new Grid();
        Hud hud = new Hud();
        System.Random rand = new System.Random();
        Music song1 = new Music();
        
    	public override void Load(ContentManager c)
        {
            //Load background:
            texture = c.Load<Texture2D>("titolo");
            
            //Load grid:
            grid.Load(c);
            //Load hud:
            hud.Load(c);
            //Load music:
            int random = rand.Next(1, 3);
            if (random == 1)
                song1.Load(c, "Music/ingame02");
            if (random == 2)
                song1.Load(c, "Music/ingame03");
            song1.Play(true, Var.volume);
			
			//We're not trial mode anymore
			Var.showTrial = false;
        }
        public override void Delete()
        {
            texture = null;
            input = null;
            grid = null;
            song1 = null;
            // Forces a collection right away so the dropped level resources are freed at game over
            // rather than during later play.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }
        public override void Update(ContentManager c, GameTime gameTime)
        {
        	//Update grid:
            grid.Update(c, gameTime, hud);
            
            //Update hud:
            hud.Update(gameTime, grid);
            
            //If timer il finished, game over:
            if (Var.timer <= 0)
            {
                Var.timer = 0;
                Scene.GameOver(gameTime, 5000);
            }
            //Too much time:
            if (Var.timer > 20)
            {
                Var.timer = 20;
            }
            
            //If player has created 15 tris, get harder:
            if (Var.trisCount >= 15)
            {
                Var.trisCount = 0;
                Var.TARGET_MAX_RANDOM += 2;
                Var.TARGET_MIN_RANDOM += 2;
            }
            
            //If the target number is 0, set a new random target:
            if (Var.targetNumber <= 0)
            {	//Increase the score by 20:
	           	Var.score += 20;
				//Set a new target:
                Var.targetNumber = rand.Next(Var.TARGET_MIN_RANDOM, Var.TARGET_MAX_RANDOM);
                //and increase a bit the timer:
				Var.timer += 3;
            }
			
			//If it's in trial mode and the player has done 150 points, it's game over!
            if(Guide.IsTrialMode == true && Var.score >= 150 && grid.ready)
            {
            	Scene.GameOver(gameTime, 5000);
            	//Show trial information!:
            	Var.showTrial = true;
            	//Return to 0 points:
		    	Var.score = 0;
            }
        }
        public override void Draw(SpriteBatch b)
        {
        	//Draw background:
        	b.Draw(texture, new Vector2(0, 0), Color.White);
            
            //Draw grid:
            grid.Draw(b, hud);
            
            //Draw hud:
            hud.Draw(b);
        }
    }
}
