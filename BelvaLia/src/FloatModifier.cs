/*
 * Advances a named float property of the owning object at the rate held in its "speed" property,
 * scaled by elapsed milliseconds; Initialize must resolve both properties before Update.
 */
using Microsoft.Xna.Framework;

namespace BelvaLia
{
    public class FloatModifier : Modifier
    {

        private FloatProperty speed;
        private FloatProperty v;
        private string propertyName;

        public FloatModifier(string propName)
        {
            propertyName = propName;
        }

        public override void Initialize()
        {
            base.Initialize();
            speed = (FloatProperty)dynob.GetPropertyByName("speed");
            v = (FloatProperty)dynob.GetPropertyByName( propertyName );

        }

        public override void Update(GameTime time)
        {
            // For example, speed 0.001 over a 16 ms frame adds 0.016.
            v.Value += (float)(time.ElapsedGameTime.TotalMilliseconds * speed.Value);
        }
    }
}
