/*
 * Property holding a Vector3, exposed typed through Value and boxed through GetValue; SetValue
 * throws if its argument is not a boxed Vector3.
 */
using Microsoft.Xna.Framework;

namespace BelvaLia
{
    public class Vector3Property : Property
    {
        private Vector3 value;

        public Vector3 Value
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
            value = (Vector3)v;
        }
    }
}
