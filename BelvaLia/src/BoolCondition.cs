namespace BelvaLia
{
    /// <summary>
    /// Holds while the given bool property is true.
    /// </summary>
    public class BoolCondition : ICondition
    {
        private BoolProperty property;

        public BoolCondition(BoolProperty property)
        {
            this.property = property;
        }

        public bool CheckCondition()
        {
            return property.Value;
        }
    }
}
