namespace BelvaLia
{
    /// <summary>
    /// Switches a modifier off, so its Dynob no longer updates it.
    /// </summary>
    public class DisableModifierAction : IAction
    {
        private Modifier modifier;

        public DisableModifierAction(Modifier modifier)
        {
            this.modifier = modifier;
        }

        public void Execute()
        {
            modifier.Active = false;
        }
    }
}
