/*
 * Base for behaviours attached to a Dynob: Register stores the object a subclass acts on, while
 * Update, OnLoad, Initialize and Reset are empty virtual hooks for subclasses to override.
 */
using System;
using Microsoft.Xna.Framework;


namespace BelvaLia
{
    public class Modifier
    {
        protected String name;
        protected Dynob dynob;
        /// <summary>
        /// Starts true; nothing in this class reads or changes it except the property.
        /// </summary>
        private Boolean active = true;

        public String Name
        {
            get { return name; }
            set { this.name = value; }
        }

        public Boolean Active
        {
            get { return active; }
            set { this.active = value; }
        }

        public virtual void Register(Dynob dynob)
        {
            this.dynob = dynob;
        }

        public virtual void Update(GameTime time)
        {
        }

        public virtual void OnLoad()
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Reset()
        { }
    }
}
