using System;
using System.Windows.Input;

namespace IXRIRIO.Common
{
    /// <summary>
    /// A command that runs a method with the command parameter; always executable.
    /// </summary>
    public class CDelegateCommand : ICommand
    {
        /// <summary>
        /// the method to run
        /// </summary>
        private readonly Action<object> m_execute;

        /// <summary>
        /// constructor
        /// </summary>
        public CDelegateCommand(Action<object> a_execute)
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
        /// Runs the method with the parameter.
        /// </summary>
        public void Execute(object a_parameter)
        {
            m_execute(a_parameter);
        }
    }
}
