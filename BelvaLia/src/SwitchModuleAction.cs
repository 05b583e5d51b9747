namespace BelvaLia
{
    public interface IAction
    {
        void Execute();
    }

    /// <summary>
    /// This class is used in menu pages, this way a Modules can be switched on and off.
    /// </summary>
    public class SwitchModuleAction : IAction
    {
        /// <summary>
        /// Both modules must be non-null; Execute dereferences them.
        /// </summary>
        private Module switchOffModule;
        private Module switchOnModule;

        public SwitchModuleAction(Module switchOffModule, Module switchOnModule)
        {
            this.switchOffModule = switchOffModule;
            this.switchOnModule  = switchOnModule;
        }

        #region IAction Members

        /// <summary>
        /// Switch-off runs first, so passing the same module for both leaves it active.
        /// </summary>
        public void Execute()
        {
            switchOffModule.Active = false;
            switchOnModule.Active = true;
        }

        #endregion
    }
}
