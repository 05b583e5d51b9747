using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BelvaLia
{
    /// <summary>
    /// Draws one texture centred on its Dynob's "position" (0..1 of the viewport on both axes),
    /// turned by its "spriteRotation" where the Dynob has one. Without a Dynob the texture fills
    /// the viewport.
    /// </summary>
    public class SpriteModule : Module
    {
        protected Texture2D texture;
        private SpriteBatch spriteBatch;
        private Vector2 targetSize;

        private Vector2Property position;
        private FloatProperty spriteRotation;

        /// <summary>
        /// Drawn size in pixels; left at zero, the texture's own size.
        /// </summary>
        public Vector2 TargetSize
        {
            get { return targetSize; }
            set { targetSize = value; }
        }

        public void InitVisualization(GraphicsDeviceManager graphics)
        {
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
        }

        /// <summary>
        /// Loads the texture by content name; a later call swaps it.
        /// </summary>
        public void LoadTexture(string textureName, ContentManager contentManager)
        {
            texture = contentManager.Load<Texture2D>(textureName);
        }

        public override void Initialize()
        {
            base.Initialize();
            position = (Vector2Property)dynob.GetPropertyByName("position");
            spriteRotation = dynob.GetPropertyByName("spriteRotation") as FloatProperty;
        }

        public void Draw(GraphicsDeviceManager graphics)
        {
            if (texture == null)
                return;

            Viewport viewport = graphics.GraphicsDevice.Viewport;
            Vector2 textureSize = new Vector2(texture.Width, texture.Height);

            spriteBatch.Begin();
            if (position == null)
            {
                spriteBatch.Draw(texture, new Rectangle(0, 0, viewport.Width, viewport.Height), Color.White);
            }
            else
            {
                Vector2 size = (targetSize == Vector2.Zero) ? textureSize : targetSize;
                float rotation = (spriteRotation == null) ? 0.0f : spriteRotation.Value;
                spriteBatch.Draw(texture, position.Value * new Vector2(viewport.Width, viewport.Height), null, Color.White,
                                 rotation, textureSize / 2, size / textureSize, SpriteEffects.None, 0.0f);
            }
            spriteBatch.End();
        }
    }
}
