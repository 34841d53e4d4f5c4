/*
 * Empty virtual base for a screen or stage: Load, Update, Draw and Delete do nothing here, so a
 * subclass overrides only the steps it needs.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace HackTris.EngineLib
{
    public class Level
    {
        public virtual void Load(ContentManager c)
        {
        }

        public virtual void Delete()
        {
        }

        public virtual void Update(ContentManager c, Microsoft.Xna.Framework.GameTime gameTime)
        {
        }

        public virtual void Draw(SpriteBatch b)
        {
        }
    }
}
