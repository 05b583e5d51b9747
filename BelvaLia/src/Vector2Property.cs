/*
 * Property holding a Vector2, exposed typed through Value and boxed through GetValue; SetValue
 * throws if its argument is not a boxed Vector2.
 */
using Microsoft.Xna.Framework;

namespace BelvaLia
{
    public class Vector2Property : Property
    {

        private Vector2 value;

        public Vector2 Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override object GetValue()
        {
            return value;
        }

        public override void SetValue(object v)
        {
            value = (Vector2)v;
        }
    }
}
