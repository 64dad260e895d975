using System;
using System.ComponentModel;
using System.Globalization;
using IXRIRIO.CoreObjects;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// A parameter of a module database. Its value is kept as text; a change is reported to the
    /// database, which runs the module's change actions.
    /// </summary>
    public class CTV4Parameter : IBaseParameter, INotifyPropertyChanged
    {
        /// <summary>
        /// the value as text
        /// </summary>
        private string m_strValue = "";

        /// <summary>
        /// the state flags
        /// </summary>
        private TTreeItemFlags m_flags = TTreeItemFlags.TI_NONE;

        /// <summary>
        /// constructor
        /// </summary>
        public CTV4Parameter(string a_strId, string a_strName, string a_strType, string a_strDefault, string a_strCommunicationItem)
        {
            id = a_strId;
            name = a_strName;
            type = a_strType ?? "string";
            defaultValue = a_strDefault ?? "";
            communicationItem = a_strCommunicationItem;
            m_strValue = defaultValue;
        }

        /// <summary>
        /// Raised when the value or the flags change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Id of the parameter in the module description.
        /// </summary>
        public string id { get; private set; }

        /// <summary>
        /// Name shown to the user.
        /// </summary>
        public string name { get; private set; }

        /// <summary>
        /// Value type: int, double or string.
        /// </summary>
        public string type { get; private set; }

        /// <summary>
        /// Factory default value.
        /// </summary>
        public string defaultValue { get; private set; }

        /// <summary>
        /// Id of the parameter in the device communication.
        /// </summary>
        public string communicationItem { get; private set; }

        /// <summary>
        /// Unit of the value as shown to the user (attribute unit), or null.
        /// </summary>
        public string unit { get; internal set; }

        /// <summary>
        /// The database that holds the parameter; null for a free item.
        /// </summary>
        public CTV4BaseDatabase database { get; internal set; }

        /// <summary>
        /// The value as text. A change runs the database's change actions; a refused change
        /// puts the old value back.
        /// </summary>
        public string Value
        {
            get { return m_strValue; }
            set
            {
                string l_strOld = m_strValue;
                if (!setValueSilent(value ?? ""))
                {
                    return;
                }
                if (database != null)
                {
                    database.valueChanged(this, l_strOld);
                }
            }
        }

        /// <summary>
        /// The value as integer.
        /// </summary>
        public int intValue
        {
            get { return (int)Math.Round(doubleValue); }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The value as double; text that is no number counts as 0.
        /// </summary>
        public double doubleValue
        {
            get
            {
                double l_dValue;
                return double.TryParse(m_strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out l_dValue) ? l_dValue : 0;
            }
            set
            {
                Value = type == "int" ? ((int)Math.Round(value)).ToString(CultureInfo.InvariantCulture) : value.ToString("R", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The state flags.
        /// </summary>
        public TTreeItemFlags treeItemFlags
        {
            get { return m_flags; }
            set
            {
                if (m_flags != value)
                {
                    m_flags = value;
                    notify("treeItemFlags");
                }
            }
        }

        /// <summary>
        /// Sets the value without running actions; returns whether it changed.
        /// </summary>
        internal bool setValueSilent(string a_strValue)
        {
            if (m_strValue == a_strValue)
            {
                return false;
            }
            m_strValue = a_strValue;
            notify("Value");
            return true;
        }

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        private void notify(string a_strProperty)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(a_strProperty));
            }
        }
    }
}
