/*
 * Base for a unit of work bound to a Dynob, with empty virtual lifecycle hooks for subclasses and
 * a Finish step that deactivates the module and then runs an optional completion action.
 */
using System;
using Microsoft.Xna.Framework;

namespace BelvaLia
{
    public class Module
    {
        protected String name;
        private IAction finishAction;
        private Boolean active = true;
        protected Dynob dynob;

        public String Name
        {
            get { return name; }
            set { this.name = value; }
        }

        public IAction FinishAction
        {
            get { return finishAction; }
            set { this.finishAction = value; }
        }

        public Boolean Active
        {
            get { return active; }
            set { this.active = value; }
        }

        public virtual void Update(GameTime time) { }

        public virtual void Initialize() { }

        public virtual void OnStart() { }

        public virtual void Reset() { }

        /// <summary>
        /// Unlike Modifier.Register, this is not virtual, so subclasses cannot extend registration.
        /// </summary>
        public void Register(Dynob dynob)
        {
            this.dynob = dynob;
        }

        public void Finish()
        {
            // Cleared before the action runs, so Active already reads false during Execute; with
            // no FinishAction set, Finish only deactivates.
            active = false;
            if (finishAction != null)
            {
                finishAction.Execute();
            }
        }
    }
}
