namespace BelvaLia
{
    /// <summary>
    /// Sets a property to a fixed value; the value must be of the property's own type.
    /// </summary>
    public class SetPropertyAction : IAction
    {
        private Property property;
        private object value;

        public SetPropertyAction(Property property, object value)
        {
            this.property = property;
            this.value = value;
        }

        public void Execute()
        {
            property.SetValue(value);
        }
    }
}
