/*
 * Loads one XML file into an XmlDocument and answers XPath queries against it: the table name and
 * version for a topic, the GeraetID value, and the row of a parameter by SPP_ID. The queries rely
 * on state set in order: m_strPath and m_strDataBase before XMLOpenDB, the topic that
 * XMLGetGeraetVersion stores for XMLGetTable, and m_strTable as the element name for
 * XMLGetItemData. Every query returns false while no document is loaded.
 */
using System.Xml;
using System;
using System.Diagnostics;
using System.Windows;
using System.Xml.XPath;
using System.Globalization;

namespace IXRIRIO.KTSPPSCM2
{
	/// <summary>
	/// Type and flags of one parameter row; all default to false or empty, and XMLGetItemData
	/// overwrites only the fields whose child elements exist.
	/// </summary>
	public class DB_ENTRY
	{
		public int nPos;
		public string strType;
		public string strSubType;
		public bool bOnlineRead;
		public bool bOfflineRead;
		public bool bOnlineWrite;
		public bool bOfflineWrite;
		public bool bOnlineReset;
		public DB_ENTRY()
		{
			bOnlineRead = bOfflineRead = bOnlineWrite = bOfflineWrite = bOnlineReset = false;
			nPos = 0;
			strSubType = strType = string.Empty;
		}
	}

	public class CXMLDBase
	{
		public string m_strPath;
		private string? _strDatabase;
		public string? m_strDataBase
		{
			get { return _strDatabase; }
			set { _strDatabase = value; }
		}
		private string _strTopic;
		public string m_strTopic
		{
			get { return _strTopic; }
			set { _strTopic = value; }
		}
		private XmlDocument? m_xmlDocument;
		public string m_strError;
		public bool m_bError;
		public string? m_strTable;
		public string? m_strLangauge;

		public CXMLDBase()
		{
			Trace.WriteLine("CXMLDBase constructor");
		}

		~CXMLDBase()
		{
			XMLCloseDB();

			Trace.WriteLine("CXMLDBase destructor");
		}

		public int m_rxcnt;

		public bool XMLOpenDB()
		{
			bool bRet = true;
			try
			{
				// The interpolated "\\\\" yields two backslashes, e.g. path C:\Data and file
				// db.xml give C:\Data\\db.xml.
				string strFull = $"{m_strPath}\\\\{m_strDataBase}";
				Trace.WriteLine(String.Format("Open DBase >> {0}\n", strFull));
				using XmlReader xmlReader = XmlReader.Create(strFull);
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(xmlReader);
				// The document is stored only after Load succeeds, so a failed open leaves any
				// earlier document loaded; the reader is disposed when the try block ends.
				m_xmlDocument = xmlDocument;
			}
			catch (SystemException e)
			{
				// The error is kept in m_strError and shown in a message box, and the method
				// returns false.
				m_strError = e.Message;
				Trace.WriteLine(String.Format("Open DBase >> {0}\n", m_strError));
				MessageBox.Show("XMLOpen " + m_strError);
				bRet = false;
			}
			return bRet;
		}

		public bool IsOpened()
		{
			return m_xmlDocument != null;
		}

		public bool XMLCloseDB()
		{
			if (m_xmlDocument != null)
			{
				m_xmlDocument = null;
			}
			return true;
		}

		public bool XMLGetTable(out string strTable)
		{
			strTable = string.Empty;
			if (m_xmlDocument == null)
			{
				return false;
			}
			// The topic goes between double quotes, so a topic containing one makes the expression
			// invalid and lands in the XPathException branch. No match still returns true, with an
			// empty table name.
			string strXpath = string.Format("descendant::Geraeteliste[Topic = \"{0}\"]/Tabelle", m_strTopic);
			try
			{
				XmlNodeList xmlNodeList = m_xmlDocument.SelectNodes(strXpath);
				strTable = xmlNodeList.Count >= 1 ? xmlNodeList[0].InnerText.Trim() : "";
			}
			catch (XPathException e)
			{
				m_strError = e.ToString();
				m_bError = true;
				strTable = string.Empty;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Looks up the m_strTable element whose SPP_ID equals nID. It returns false when no
		/// document is loaded or nothing matches, leaving dbEntry unchanged. Element texts that are
		/// not numeric or boolean make the Convert calls throw.
		/// </summary>
		public bool XMLGetItemData(int nID, ref DB_ENTRY dbEntry)
		{
			if (m_xmlDocument == null)
			{
				return false;
			}
			// m_strTable is used as the element name, e.g. table Items and nID 12 give
			// descendant::Items[SPP_ID = "12"].
			string strXpath = string.Format("descendant::{0}[SPP_ID = \"{1}\"]", m_strTable, nID);
			XmlNode xmlNode = m_xmlDocument.SelectSingleNode(strXpath);
			if (xmlNode != null)
			{
				XmlNode xmlData = xmlNode.SelectSingleNode("child::Position");
				if (xmlData != null)
				{
					dbEntry.nPos = Convert.ToInt32(xmlData.InnerText);
				}
				xmlData = xmlNode.SelectSingleNode("child::Typ_SPP");
				if (xmlData != null)
				{
					dbEntry.strType = xmlData.InnerText;
				}
				xmlData = xmlNode.SelectSingleNode("child::Online-Read");
				if (xmlData != null)
				{
					dbEntry.bOnlineRead = Convert.ToBoolean(xmlData.InnerText);
				}
				xmlData = xmlNode.SelectSingleNode("child::Offline-Read");
				if (xmlData != null)
				{
					dbEntry.bOfflineRead = Convert.ToBoolean(xmlData.InnerText);
				}
				xmlData = xmlNode.SelectSingleNode("child::Online-Write");
				if (xmlData != null)
				{
					dbEntry.bOnlineWrite = Convert.ToBoolean(xmlData.InnerText);
				}
				xmlData = xmlNode.SelectSingleNode("child::Offline-Write");
				if (xmlData != null)
				{
					dbEntry.bOfflineWrite = Convert.ToBoolean(xmlData.InnerText);
				}
				xmlData = xmlNode.SelectSingleNode("child::Online-Reset");
				if (xmlData != null)
				{
					dbEntry.bOnlineReset = Convert.ToBoolean(xmlData.InnerText);
				}
			}
			return xmlNode != null;
		}

		public bool XMLGetGeraetID(ref int nGID)
		{
			if (m_xmlDocument == null)
			{
				return false;
			}
			string strXpath = string.Format("descendant::IDS[Name = \"{0}\"]", "GeraetID");
			XmlNode indexNode = m_xmlDocument.SelectSingleNode(strXpath);
			// Returns true even when no GeraetID entry exists, leaving nGID unchanged; a
			// non-numeric entry makes Convert.ToInt32 throw.
			if (indexNode != null)
			{
				nGID = Convert.ToInt32(indexNode.InnerText);
			}
			return true;
		}

		/// <summary>
		/// Also stores strTopic as the current topic, even when no document is loaded. It returns
		/// false when no document is loaded or the topic is not present in the XML.
		/// </summary>
		public bool XMLGetGeraetVersion(string strTopic, ref int nVersion)
		{
			m_strTopic = strTopic;
			if (m_xmlDocument == null)
			{
				return false;
			}
			string strXpath = string.Format("descendant::Geraeteliste[Topic = \"{0}\"]", strTopic);
			XmlNode xmlNodeTopic = m_xmlDocument.SelectSingleNode(strXpath);
			XmlNode indexNode = xmlNodeTopic?.SelectSingleNode("child::VonVersion");
			if (indexNode != null)
			{
				string strSeperator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
				string strVersion = indexNode.InnerText;
				// The dot of the file becomes the culture's decimal separator, so "2.5" reads as 2.5
				// under a comma decimal culture too. The cast truncates, so 2.5 becomes 2.
				strVersion = strVersion.Replace(".", strSeperator);
				nVersion = (int)(long)Convert.ToDouble(strVersion, CultureInfo.CurrentCulture);
			}
			// A topic without a VonVersion child still returns true and leaves nVersion unchanged.
			return xmlNodeTopic != null;
		}
	}
}
