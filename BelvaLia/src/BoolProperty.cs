namespace BelvaLia
{
    /// <summary>
    /// Holds a bool by value; SetValue throws if the object is not a boxed bool.
    /// </summary>
    public class BoolProperty : Property
    {
        private bool value;

        public bool Value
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
            value = (bool)v;
        }
    }
}
