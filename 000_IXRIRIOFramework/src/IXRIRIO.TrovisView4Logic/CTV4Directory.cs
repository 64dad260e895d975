using System;
using System.Collections.Generic;
using IXRIRIO.CoreObjects;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// A directory of the parameter tree: sub-directories and parameters, or a SIF GUI object.
    /// </summary>
    public class CTV4Directory : IBaseDirectoryTreeNode
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CTV4Directory(string a_strName, CTV4Directory a_parent, string a_strSifTypeName, CTV4BaseDatabase a_database)
        {
            name = a_strName;
            parentDirectory = a_parent;
            sifTypeName = a_strSifTypeName;
            database = a_database;
            directories = new List<CTV4Directory>();
            parameters = new List<CTV4Parameter>();
        }

        /// <summary>
        /// Name shown to the user.
        /// </summary>
        public string name { get; private set; }

        /// <summary>
        /// The directory above, null at the root.
        /// </summary>
        public CTV4Directory parentDirectory { get; private set; }

        /// <summary>
        /// "Namespace.Class, Assembly" of the SIF GUI object, or null.
        /// </summary>
        public string sifTypeName { get; private set; }

        /// <summary>
        /// True when the directory shows a SIF GUI object instead of its contents.
        /// </summary>
        public bool hasSIF
        {
            get { return sifTypeName != null; }
        }

        /// <summary>
        /// Creates the SIF GUI object from sifTypeName by reflection; null without one.
        /// </summary>
        public object createSIF()
        {
            return hasSIF ? Activator.CreateInstance(Type.GetType(sifTypeName, true)) : null;
        }

        /// <summary>
        /// IBaseDirectoryTreeNode: the directory above, null at the root.
        /// </summary>
        public IBaseDirectoryTreeNode parentDirectoryTreeNode
        {
            get { return parentDirectory; }
        }

        /// <summary>
        /// IBaseDirectoryTreeNode: the directory itself.
        /// </summary>
        public object treeItemDirectory
        {
            get { return this; }
        }

        /// <summary>
        /// The database that holds the directory.
        /// </summary>
        public CTV4BaseDatabase database { get; private set; }

        /// <summary>
        /// Sub-directories in module order.
        /// </summary>
        public List<CTV4Directory> directories { get; private set; }

        /// <summary>
        /// Parameters in module order.
        /// </summary>
        public List<CTV4Parameter> parameters { get; private set; }
    }
}
