using System;
using System.Collections.Generic;

namespace BelvaLia
{
    /// <summary>
    /// Runs its actions, in the order they were added, each time it is checked while its
    /// condition holds.
    /// </summary>
    public class Trigger
    {
        protected String name;
        private ICondition condition;
        private List<IAction> actions = new List<IAction>();

        public String Name
        {
            get { return name; }
            set { this.name = value; }
        }

        public void SetCondition(ICondition condition)
        {
            this.condition = condition;
        }

        public void AddAction(IAction action)
        {
            actions.Add(action);
        }

        public void Check()
        {
            if (condition != null && condition.CheckCondition())
            {
                foreach (IAction action in actions)
                {
                    action.Execute();
                }
            }
        }
    }
}
