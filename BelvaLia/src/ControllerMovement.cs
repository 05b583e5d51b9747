/*
 * Moves the owning object's "position" vector each frame from the arrow keys and player one's left
 * thumbstick, then clamps both coordinates into [0.03, 0.97]. Initialize must run before Update,
 * because it looks up the position property that Update reads and writes back. Key presses move by
 * fixed steps per frame, while stick movement scales with the elapsed frame time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BelvaLia
{
    public class ControllerMovement : Modifier
    {

        private float screenRatio = 1.777777f;
        private Vector2Property m_position;

        private float xStep;
        private float yStep;

        public float ScreenRatio
        {
            get { return screenRatio; }
            set { screenRatio = value; }
        }

        public ControllerMovement()
        {
            // yStep is derived from this each Update as xStep * screenRatio, e.g. 0.007 * 1.777777
            // ≈ 0.0124 per frame.
            xStep = 0.007f;
        }

        public override void  Initialize()
        {
 	        base.Initialize();
            m_position = (Vector2Property)dynob.GetPropertyByName("position");
        }

        public override void Update(GameTime time)
        {
            //keyboard
            yStep = xStep * screenRatio;
            Vector2 pos = m_position.Value;
            // Equals 1.0 for a 15 ms frame and 2.0 for a 30 ms frame, so stick motion keeps pace
            // with real time; the keyboard steps ignore it.
            float speedfactor = (float)time.ElapsedGameTime.TotalMilliseconds / 15.0f;

            KeyboardState keyState = Keyboard.GetState();
            if (keyState.IsKeyDown(Keys.Left))
            {
                pos.X -= xStep;
            }

            if (keyState.IsKeyDown(Keys.Right))
            {
                pos.X += xStep;
            }

            if (keyState.IsKeyDown(Keys.Up))
            {
                pos.Y -= yStep;
            }

            if (keyState.IsKeyDown(Keys.Down))
            {
                pos.Y += yStep;
            }

            //stick
            GamePadState joystick = GamePad.GetState(PlayerIndex.One);
            GamePadThumbSticks joystickcoords = joystick.ThumbSticks;
            if (joystickcoords.Left.X != 0.0f)
            {
                // At full deflection (1.0) and a 15 ms frame, X moves by 1/150 ≈ 0.0067.
                pos.X += speedfactor * (joystickcoords.Left.X / 150.0f);
            }

            if (joystickcoords.Left.Y != 0.0f)
            {
                // Subtracted because the XNA stick reports Y as positive upward, while pos.Y
                // shrinks upward here, matching the Up key.
                pos.Y -= speedfactor * (joystickcoords.Left.Y / 150.0f) * screenRatio;
            }

            //ensure that 0.03 <= pos.X && pos.Y <= 0.97
            if (pos.X < 0.03f)
                pos.X = 0.03f;

            if (pos.Y < 0.03f)
                pos.Y = 0.03f;

            if (pos.X > 0.97f)
                pos.X = 0.97f;

            if (pos.Y > 0.97f)
                pos.Y = 0.97f;


            // Vector2 is a struct, so pos is a copy, and the moves take effect only once it is
            // assigned back.
            m_position.Value = pos;
        }
    }
}
