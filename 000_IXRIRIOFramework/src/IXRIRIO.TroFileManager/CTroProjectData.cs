using System;
using System.Xml.Linq;

namespace IXRIRIO.TroFileManager
{
    /// <summary>
    /// The project data of a project file (*.tro): the customer data and the time of the last change,
    /// kept in its &lt;ProjectData&gt; element.
    /// </summary>
    public class CTroProjectData
    {
        /// <summary>
        /// Project data of a new project.
        /// </summary>
        public CTroProjectData()
        {
            lastModifiedTime = DateTime.Now;
        }

        /// <summary>
        /// Reads the &lt;ProjectData&gt; element of a project file; a missing element or attribute
        /// stays empty.
        /// </summary>
        public CTroProjectData(XElement a_element) : this()
        {
            if (a_element != null)
            {
                customerName = (string)a_element.Attribute("customerName");
                plantName = (string)a_element.Attribute("plantName");
                comment = (string)a_element.Attribute("comment");
                lastModifiedTime = (DateTime?)a_element.Attribute("lastModifiedTime") ?? lastModifiedTime;
            }
        }

        /// <summary>
        /// Name of the customer.
        /// </summary>
        public string customerName { get; set; }

        /// <summary>
        /// Name of the plant the device works in.
        /// </summary>
        public string plantName { get; set; }

        /// <summary>
        /// Free comment.
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// Time of the last change of the project.
        /// </summary>
        public DateTime lastModifiedTime { get; set; }
    }
}
