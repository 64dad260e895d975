using System;
using System.Windows.Input;

namespace IXRIRIO.Common.Controls.Mvvm
{
    /// <summary>
    /// A command that runs an action without parameter; always executable.
    /// </summary>
    public class CRelayCommand : ICommand
    {
        /// <summary>
        /// the action to run
        /// </summary>
        private readonly Action m_execute;

        /// <summary>
        /// constructor
        /// </summary>
        public CRelayCommand(Action a_execute)
        {
            m_execute = a_execute;
        }

        /// <summary>
        /// Never raised: the command is always executable.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        /// <summary>
        /// Always true.
        /// </summary>
        public bool CanExecute(object a_parameter)
        {
            return true;
        }

        /// <summary>
        /// Runs the action.
        /// </summary>
        public void Execute(object a_parameter)
        {
            m_execute();
        }
    }
}
