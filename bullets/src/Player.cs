/*
 * Builds and owns the single player object. It has a sprite, a position starting near the bottom
 * centre at (0.5, 0.97), a rotation property and a controller-driven movement set with the game's
 * screen ratio. Draw and UpdateValue pass straight through to that object.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BelvaLia;

namespace bullets
{
    public class Player
    {
        private Game1 m_game;

        private Dynob m_player;
        /// <summary>
        /// Kept in a field so SetRotation can write the value without a name lookup. It belongs to
        /// the object built in the constructor.
        /// </summary>
        private FloatProperty spriteRotation;

        public Dynob PlayerDynob
        {
            get { return m_player; }
            set { m_player = value; }
        }

        public void SetRotation(float alpha)
        {
            spriteRotation.Value = alpha;
        }

        /// <summary>
        /// Needs the game's Graphics and Content to be ready, since the texture is loaded here.
        /// </summary>
        public Player(Game1 game)
        {
            m_game = game;
            m_player = new Dynob();

            SpriteModule spriteModule = new SpriteModule();
            m_player.AddModule(spriteModule);

            Vector2Property position = new Vector2Property();
            position.Name = "position";
            position.Value = new Vector2(0.5f, 0.97f);
            m_player.AddProperty(position);

            spriteRotation = new FloatProperty();
            spriteRotation.Name = "spriteRotation";
            spriteRotation.Value = 0.0f;
            m_player.AddProperty(spriteRotation);
            
            ControllerMovement movement = new ControllerMovement();
            movement.Name = "controller";

            movement.ScreenRatio = game.m_screenRatio;

            m_player.AddModifier(movement);

            m_player.Initialize();

            spriteModule.InitVisualization(m_game.Graphics);
            spriteModule.LoadTexture("spaceship7", m_game.Content);
        }

        public void Draw(GraphicsDeviceManager graphics)
        {
            m_player.Draw(graphics);
        }

        public void UpdateValue(GameTime t)
        {
            m_player.UpdateValue(t);
        }
    }
}
