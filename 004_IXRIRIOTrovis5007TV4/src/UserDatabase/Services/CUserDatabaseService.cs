using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXRIRIO.CoreObjects;
using IXRIRIO.StandardTrovis5007_TV4.Containers;
using IXRIRIO.StandardTrovis5007_TV4.Media;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;

namespace IXRIRIO.Trovis5007_TV4.UserDatabase.Services
{
    /// <summary>
    /// The user database of media and tanks, shared by the media and tanks pages. It is kept in
    /// an XML file (&lt;UserDatabase&gt; with &lt;Medium&gt; and &lt;Tank&gt; elements), read when
    /// the service is created and written after every change.
    /// </summary>
    public class CUserDatabaseService : IUserDatabaseService, INotifyPropertyChanged
    {
        /// <summary>
        /// the shared service
        /// </summary>
        private static CUserDatabaseService s_instance;

        /// <summary>
        /// the file of the database
        /// </summary>
        private readonly string m_strFileName;

        private readonly List<CUserDatabaseMediumInfo> m_mediaInfo = new List<CUserDatabaseMediumInfo>();

        private readonly List<CUserDatabaseTankInfo> m_tanksInfo = new List<CUserDatabaseTankInfo>();

        private string m_strMediumInfoFilter = string.Empty;

        private string m_strTanksInfoFilter = string.Empty;

        /// <summary>
        /// Reads the database from a_strFileName; a missing file gives an empty database.
        /// </summary>
        public CUserDatabaseService(string a_strFileName)
        {
            m_strFileName = a_strFileName;
            if (!File.Exists(a_strFileName))
            {
                return;
            }
            XElement l_root = XDocument.Load(a_strFileName).Root;
            foreach (XElement l_medium in l_root.Elements("Medium"))
            {
                m_mediaInfo.Add(new CUserDatabaseMediumInfo
                {
                    gas = (string)l_medium.Attribute("gas"),
                    mediumForDensityCorrection = (int)l_medium.Attribute("mediumForDensityCorrection"),
                    densityCalculation = Enum.Parse<EDensityCalculation>((string)l_medium.Attribute("densityCalculation")),
                    fluidDensity = (double)l_medium.Attribute("fluidDensity"),
                    operatingPressure = (double)l_medium.Attribute("operatingPressure"),
                    operatingFillingLimit = (double?)l_medium.Attribute("operatingFillingLimit")
                });
            }
            foreach (XElement l_tank in l_root.Elements("Tank"))
            {
                m_tanksInfo.Add(new CUserDatabaseTankInfo
                {
                    id = (string)l_tank.Attribute("id"),
                    containerType = Enum.Parse<EContainerType>((string)l_tank.Attribute("containerType")),
                    length = (double)l_tank.Attribute("length"),
                    diameter = (double)l_tank.Attribute("diameter"),
                    bottomShape = Enum.Parse<EBottomShape>((string)l_tank.Attribute("bottomShape")),
                    vehicle = (bool)l_tank.Attribute("vehicle")
                });
            }
        }

        /// <summary>
        /// The shared service over the file UserDatabase.xml in the user's application data folder
        /// (IXRIRIO\&lt;application title&gt;). a_bCreate: create it when there is none yet;
        /// otherwise null is returned then.
        /// </summary>
        public static CUserDatabaseService GetInstance(IApplicationInfo a_applicationInfo, bool a_bCreate)
        {
            if (s_instance == null && a_bCreate)
            {
                s_instance = new CUserDatabaseService(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "IXRIRIO", a_applicationInfo.applicationTitle, "UserDatabase.xml"));
            }
            return s_instance;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event NotifyCollectionChangedEventHandler MediaInfoChanged;

        public event NotifyCollectionChangedEventHandler TanksInfoChanged;

        public event EventHandler MediumInfoFilterChanged;

        public event EventHandler TanksInfoFilterChanged;

        /// <summary>
        /// True once the database has changed (and was written) since the service was created.
        /// </summary>
        public bool IsUserDatabaseModified { get; private set; }

        public IEnumerable<CUserDatabaseMediumInfo> MediaInfo
        {
            get { return m_mediaInfo; }
        }

        public IEnumerable<CUserDatabaseTankInfo> TanksInfo
        {
            get { return m_tanksInfo; }
        }

        /// <summary>
        /// Search text of the media page.
        /// </summary>
        public string MediumInfoFilter
        {
            get { return m_strMediumInfoFilter; }
            set
            {
                m_strMediumInfoFilter = value;
                MediumInfoFilterChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Search text of the tanks page.
        /// </summary>
        public string TanksInfoFilter
        {
            get { return m_strTanksInfoFilter; }
            set
            {
                m_strTanksInfoFilter = value;
                TanksInfoFilterChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void AddMediumInfo(CUserDatabaseMediumInfo a_mediumInfo)
        {
            m_mediaInfo.Add(a_mediumInfo);
            changed(MediaInfoChanged, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, a_mediumInfo));
        }

        public void DeleteMediumInfo(CUserDatabaseMediumInfo a_mediumInfo)
        {
            int l_nIndex = m_mediaInfo.IndexOf(a_mediumInfo);
            if (l_nIndex >= 0)
            {
                m_mediaInfo.RemoveAt(l_nIndex);
                changed(MediaInfoChanged, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, a_mediumInfo, l_nIndex));
            }
        }

        /// <summary>
        /// Puts a_newMediumInfo in the place of a_oldMediumInfo; false when that is not in the database.
        /// </summary>
        public bool ReplaceMediumInfo(CUserDatabaseMediumInfo a_oldMediumInfo, CUserDatabaseMediumInfo a_newMediumInfo)
        {
            int l_nIndex = m_mediaInfo.IndexOf(a_oldMediumInfo);
            if (l_nIndex < 0)
            {
                return false;
            }
            m_mediaInfo[l_nIndex] = a_newMediumInfo;
            changed(MediaInfoChanged, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, a_newMediumInfo, a_oldMediumInfo, l_nIndex));
            return true;
        }

        public void AddTankInfo(CUserDatabaseTankInfo a_tankInfo)
        {
            m_tanksInfo.Add(a_tankInfo);
            changed(TanksInfoChanged, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, a_tankInfo));
        }

        public void DeleteTankInfo(CUserDatabaseTankInfo a_tankInfo)
        {
            int l_nIndex = m_tanksInfo.IndexOf(a_tankInfo);
            if (l_nIndex >= 0)
            {
                m_tanksInfo.RemoveAt(l_nIndex);
                changed(TanksInfoChanged, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, a_tankInfo, l_nIndex));
            }
        }

        /// <summary>
        /// Writes the file, tells the listeners of the collection and sets the modified flag.
        /// </summary>
        private void changed(NotifyCollectionChangedEventHandler a_handler, NotifyCollectionChangedEventArgs a_e)
        {
            save();
            a_handler?.Invoke(this, a_e);
            IsUserDatabaseModified = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsUserDatabaseModified)));
        }

        /// <summary>
        /// Writes the database to its file.
        /// </summary>
        private void save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_strFileName)));
            new XDocument(new XElement("UserDatabase",
                m_mediaInfo.Select(m => new XElement("Medium",
                    new XAttribute("gas", m.gas),
                    new XAttribute("mediumForDensityCorrection", m.mediumForDensityCorrection),
                    new XAttribute("densityCalculation", m.densityCalculation),
                    new XAttribute("fluidDensity", m.fluidDensity),
                    new XAttribute("operatingPressure", m.operatingPressure),
                    m.operatingFillingLimit.HasValue ? new XAttribute("operatingFillingLimit", m.operatingFillingLimit.Value) : null)),
                m_tanksInfo.Select(t => new XElement("Tank",
                    new XAttribute("id", t.id),
                    new XAttribute("containerType", t.containerType),
                    new XAttribute("length", t.length),
                    new XAttribute("diameter", t.diameter),
                    new XAttribute("bottomShape", t.bottomShape),
                    new XAttribute("vehicle", t.vehicle))))).Save(m_strFileName);
        }
    }
}
