/*
 * Holds one texture, loaded by content name through LoadContent; texture stays null until then.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace HackTris.EngineLib
{
	public class Sprite
	{
		public Texture2D texture;
		
		public void LoadContent(ContentManager c, string res)
		{
			texture = c.Load<Texture2D>(res);
		}
	}
}
