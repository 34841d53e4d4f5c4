/*
 * Creates a 1280×720 game with gamer services, then drives the scene each frame. Input is polled
 * first so the scene sees fresh press flags, then the exit flag is checked and the scene updates.
 * Drawing clears the screen and has the scene draw all its layers inside one SpriteBatch batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using HackTris.Game;
using HackTris.EngineLib;

namespace HackTris
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            
        	//This line need for GUIDE:
           	Components.Add(new GamerServicesComponent(this));
        }
        protected override void Initialize()
        {
            base.Initialize();
        }
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            //Load Scene:
            Scene.Load(Content);
        }
        protected override void UnloadContent()
        {

        }
        protected override void Update(GameTime gameTime)
        {
        	//Update Input:
            Input.Update();
        	
        	//Exit the game:
        	if(Var.Exit)
			{
				// Exit only asks the game to close, so the scene below still updates this frame.
				this.Exit();
			}
			
           	//Update Scene:
            Scene.Update(Content, gameTime);

            base.Update(gameTime);
        }
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // Scene.Draw and everything it calls draw into this one batch, in the order Scene
            // lists them.
            spriteBatch.Begin();

            //Draw Scene:
            Scene.Draw(spriteBatch);

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
