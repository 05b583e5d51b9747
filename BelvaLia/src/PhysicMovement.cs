/*
 * Moves the owning object along its "direction" vector by speed times elapsed milliseconds each
 * frame; Initialize must look up all three properties before Update.
 */
using Microsoft.Xna.Framework;

namespace BelvaLia
{
    public class PhysicMovement : Modifier
    {
        
        private FloatProperty speed;
        private Vector2Property position;
        private Vector2Property direction;

        public PhysicMovement()
        {
        }

        public override void  Initialize()
        {
 	        base.Initialize();
            speed = (FloatProperty)dynob.GetPropertyByName("speed");
            position = (Vector2Property)dynob.GetPropertyByName("position");
            direction = (Vector2Property)dynob.GetPropertyByName("direction");
        }

        public override void Update(GameTime time)
        {
            // For example, speed 0.0005, 20 ms and direction (1,0) shift position by (0.01, 0); a
            // longer direction vector also lengthens the step.
            position.Value += (float)(time.ElapsedGameTime.TotalMilliseconds * speed.Value) * direction.Value;
        }
    }
}
