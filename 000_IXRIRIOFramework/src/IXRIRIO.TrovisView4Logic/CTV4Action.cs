using System;
using System.Collections.Generic;
using System.Reflection;
using IXRIRIO.CoreObjects;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// A module function ("Namespace.Class.method, Assembly") with the ids of the items it is
    /// called with: an action (change, prewrite, postwrite, convert) or a menu entry.
    /// </summary>
    public class CTV4Action
    {
        /// <summary>
        /// the resolved function, found on first use
        /// </summary>
        private MethodInfo m_function;

        /// <summary>
        /// constructor
        /// </summary>
        public CTV4Action(string a_strOn, string a_strName, string a_strFunction, string a_strItems)
        {
            on = a_strOn;
            name = a_strName;
            function = a_strFunction;
            itemIds = new List<string>((a_strItems ?? "").Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// When the action runs: change, prewrite, postwrite or convert; null for a menu entry.
        /// </summary>
        public string on { get; private set; }

        /// <summary>
        /// Language key of a menu entry's name.
        /// </summary>
        public string name { get; private set; }

        /// <summary>
        /// "Namespace.Class.method, Assembly"
        /// </summary>
        public string function { get; private set; }

        /// <summary>
        /// Ids of the items in call order; an id may repeat.
        /// </summary>
        public List<string> itemIds { get; private set; }

        /// <summary>
        /// Calls the function with the items, the application info and an empty list of delayed
        /// operations; returns whether it accepted.
        /// </summary>
        public bool execute(IList<ITreeItem> a_items, IApplicationInfo a_info)
        {
            if (m_function == null)
            {
                int l_nComma = function.IndexOf(',');
                string l_strFullName = function.Substring(0, l_nComma).Trim();
                int l_nDot = l_strFullName.LastIndexOf('.');
                Type l_type = Type.GetType(l_strFullName.Substring(0, l_nDot) + ", " + function.Substring(l_nComma + 1).Trim(), true);
                m_function = l_type.GetMethod(l_strFullName.Substring(l_nDot + 1), BindingFlags.Public | BindingFlags.Static);
                if (m_function == null)
                {
                    throw new MissingMethodException(function);
                }
            }
            CSimpleActionResult l_result = (CSimpleActionResult)m_function.Invoke(null, BindingFlags.DoNotWrapExceptions, null,
                new object[] { a_items, a_info, new List<IDelayedOperation>() }, null);
            return l_result == null || l_result.success;
        }
    }
}
