namespace BelvaLia
{
    /// <summary>
    /// Holds a float by value; SetValue throws if the object is not a boxed float.
    /// </summary>
    public class FloatProperty : Property
    {
        private float value;

        public float Value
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
            value = (float)v;
        }
    }
}
