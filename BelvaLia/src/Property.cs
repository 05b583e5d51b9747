using System;

namespace BelvaLia
{
    /// <summary>
    /// A named value of a Dynob; each subclass holds one value type and boxes it in GetValue.
    /// </summary>
    public abstract class Property
    {
        protected String name;

        public String Name
        {
            get { return name; }
            set { this.name = value; }
        }

        public abstract object GetValue();

        public abstract void SetValue(object v);
    }
}
