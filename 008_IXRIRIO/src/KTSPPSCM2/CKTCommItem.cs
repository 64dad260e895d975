/*
 * Maps one configured data item onto 16-bit device registers, reads and writes those registers
 * through blocks shared with other items, and converts between register words and the item's text
 * value m_strValue. Set the constructor arguments, m_version and m_hwversion before initialize.
 * initialize splits the DB entry's type string and fills the parallel register and mask lists.
 * AddRegistersToBlocks then ties each register to a C55xxBlock. ReadData fills block.data, copies
 * the item's words into m_DataMap and calls GetValue. For writing, AddDataToBlocks runs SetValue
 * and merges the new bits into the blocks, and WriteData sends the blocks through CKTCommPInvoke.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using IXRIRIO.PureBaseTools;

namespace IXRIRIO.KTSPPSCM2
{
    /// <summary>
    /// Keeps state between calls: the register layout built by initialize, the block links built by
    /// AddRegistersToBlocks, and the words last read or about to be written in m_DataMap. Most
    /// methods log through m_Logger without checking it, so an item that is initialized, read or
    /// written needs a logger from the constructor.
    /// </summary>
    class CKTCommItem
    {
        /// <summary>
        /// Compared with the difference between CPerformanceCounter.getAbsoluteMS() and a block's
        /// timeStamp. A block is read again, or written without bInforce, only once at least this
        /// much time has passed. AddRegistersToBlocks and ResetTimeStamps set a timestamp to now
        /// minus this value, so the next ReadData or WriteData treats that block as stale at once.
        /// </summary>
        public const int DECAY_TIME = 5000;

        /// <summary>
        /// Set by initialize from its id argument. Several methods change their behaviour for
        /// particular literal ids, and GetValue_Internal_Old and WriteData parse it as an integer,
        /// so its text matters beyond logging.
        /// </summary>
        public String m_strID;
        /// <summary>
        /// Set by initialize from the numeric type. GetValue and SetValue switch on the parsed type
        /// string instead, while AddRegistersToBlocks, ReadData, WriteData and AddDataToBlocks test
        /// this field. SetValue sets it to TypeUnknown for Int16IntelElement.
        /// </summary>
        public DataType m_type;
        /// <summary>
        /// Register addresses owned by the item, in the order initialize added them. Several
        /// methods sort this list in place before using m_registers[0] as the lowest address. An
        /// item with no registers makes those m_registers[0] reads throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        List<uint> m_registers;
        /// <summary>
        /// One mask per register, added in the same order as m_registers. AddDataToBlocks keeps the
        /// masked bits of the block's old word and ORs in the new value, so 0 replaces the whole
        /// word and 0xFF00 replaces only the low byte.
        /// </summary>
        List<ushort> m_masks;
        List<uint> m_Coils;
        /// <summary>
        /// Links each register of the item to the block that holds its word. Several registers can
        /// point to the same block. Dictionary.Add throws on a register that is already present, so
        /// AddRegistersToBlocks can fill this map only once per item.
        /// </summary>
        Dictionary<uint, C55xxBlock> m_BlockMap;
        /// <summary>
        /// Register to 16-bit word. ReadData fills it from block data and GetValue decodes it.
        /// SetValue clears it and stores only the item's own bits, which AddDataToBlocks then
        /// merges into the blocks.
        /// </summary>
        Dictionary<uint, ushort> m_DataMap;

        /// <summary>
        /// Holds the item's position and flags, with the type string split at the colon by
        /// copyDBData. Every GetValue and SetValue call parses these strings again.
        /// </summary>
        public DB_ENTRY m_DBData;
        /// <summary>
        /// True when the item starts in the low byte of its first register, that is when nPos is
        /// divisible by SPM_FACTOR. With SPM_FACTOR 1 every position gives true. initialize,
        /// GetValue and SetValue each recompute it from nPos.
        /// </summary>
        bool m_bLowByte;
        /// <summary>
        /// Computed by initialize for the position after the comma in the subtype, by the same
        /// parity rule as m_bLowByte.
        /// </summary>
        bool m_bLowByte1;
        /// <summary>
        /// Starts as HR and becomes COIL only for CoilByte items. It selects the coil or HR read
        /// and write calls and the block table used in AddRegistersToBlocks.
        /// </summary>
        public MDBTYPE m_MDBtype;
        CLogger m_Logger;

        /// <summary>
        /// m_bValueOK is cleared by GetValue when a needed word is missing from m_DataMap.
        /// m_bWritten is set by WriteData after it handles a block, whether or not anything was
        /// sent.
        /// </summary>
        public Boolean m_bValueOK, m_bWritten;
        /// <summary>
        /// WriteData treats 1 as success and stores its last result here. The constructor and
        /// initialize start it at 1.
        /// </summary>
        public int m_nWriteError;

        /// <summary>
        /// SPM_OFFSET is added to the scaled position to get a register address. MAX_EEPROM bounds
        /// the block start that ReadData and WriteData will touch when SPM_OFFSET is 4000.
        /// SPM_FACTOR is the number of positions per register. initialize can replace all three.
        /// </summary>
        int SPM_OFFSET = 4000;
        int MAX_EEPROM = 2800;
        int SPM_FACTOR = 2;

        /// <summary>
        /// initialize returns at once when this is set, so the register lists are not built twice.
        /// </summary>
        bool m_bInitialized;

        /// <summary>
        /// Output of GetValue after a read and input of SetValue before a write. SetValue calls
        /// methods on it, so it must not be null when AddDataToBlocks runs.
        /// </summary>
        public String m_strValue;
        /// <summary>
        /// Set by WriteData after a successful coil write or an HR write that does not use the
        /// newer block path.
        /// </summary>
        public long timeStamp;
        /// <summary>
        /// Both version fields choose the register layout and the read and write paths. initialize
        /// reads them, so they must be set before it is called and should not change afterwards.
        /// </summary>
        public ushort m_version;
        public ushort m_hwversion;

        /// <summary>
        /// Set by initialize when a register of the item is only partly owned by it, so the other
        /// bits of that word have to come from the device before a write.
        /// </summary>
        public bool m_bMustReadBeforeWrite;

        /// <summary>
        /// Split at '_' by initialize. A three-part topic with certain first and second parts
        /// changes SPM_OFFSET and MAX_EEPROM.
        /// </summary>
        public string m_strTopic;

        /// <summary>
        /// Used only by WriteData, where it chooses per-register writes for items whose numeric id
        /// lies outside 2000 to 2086.
        /// </summary>
        public bool m_bOnline;

        /// <summary>
        /// Only allocates empty collections and defaults: HR type, write error 1 (the success value
        /// of WriteData) and version 0. No register exists until initialize runs.
        /// </summary>
        public CKTCommItem(string topic, CLogger logger = null,bool bOnline=false)
        {
            m_registers = new List<uint>();
            m_masks = new List<ushort>();
            m_Coils = new List<uint>();
            m_BlockMap = new Dictionary<uint, C55xxBlock>();
            m_DataMap = new Dictionary<uint, ushort>();
            m_DBData = new DB_ENTRY();
            m_MDBtype = MDBTYPE.HR;
            timeStamp = 0;
            m_bValueOK = false;
            m_bInitialized = false;
            m_bWritten =false;
            m_nWriteError = 1;
            m_strTopic = topic;
            m_version = 0;
            m_hwversion = 0;

            m_Logger = logger;
            m_bOnline = bOnline;
        }

        /// <summary>
        /// Chooses the address constants from topic and versions, then builds the register and mask
        /// lists. Below version 121 it uses the older layout. Otherwise it uses
        /// initialize_internal, and any exception leaving that call is shown in a message box and
        /// rethrown.
        /// </summary>
        public void initialize(DB_ENTRY dbEntry, string id)
        {
            if (m_bInitialized)
            {
                m_Logger.Log("initialize item:" + id + " already initialized", 10);
                return;
            }

            // Example: topic "5578_3_07" gives three parts. With m_version 260 and m_hwversion 9,
            // the first condition holds and registers start at 50000 with MAX_EEPROM 3200.
            string[] spl = m_strTopic.Split('_');
            ushort[] ar = {1,9,10,32,34,36};

            // All four conditions must hold. Any other topic, a version below 250 or a hardware
            // version not in ar keeps SPM_OFFSET at 4000 and leaves MAX_EEPROM unchanged.
            if ( spl.Length==3 && spl[0] == "5578" && (spl[1] == "2" || spl[1] == "3") && m_version>=250 && ar.Contains(m_hwversion)   )
            {
                SPM_OFFSET = 50000;
                MAX_EEPROM = 3200;
            }
            else { 
                SPM_OFFSET = 4000; 
            }

            // Checked after the first test, so a "5573" topic with second part "1" or "3" ends
            // with SPM_OFFSET 4000 and MAX_EEPROM 3200.
            if ( spl.Length == 3 && spl[0] == "5573" && (spl[1] == "1" || spl[1] == "3") )
            {
                SPM_OFFSET = 4000;
                MAX_EEPROM = 3200;
            }

            // The version chooses both the layout and the error handling. The older path parses
            // with int.Parse and is not wrapped, so a bad type string throws straight out of
            // initialize.
            if (m_version < 121)
            {
                initialize_internal_old(dbEntry, id);
            }
            else
            {
                try
                {
                    initialize_internal(dbEntry, id);
                }
                catch (Exception err)
                {
                    showMessage("Element id=" + id + "\r\n" + err.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the layout for version 121 and later, where two byte positions share one
        /// register. Each type case adds registers and masks in the same order, and the masks mark
        /// the bits that belong to neighbouring items.
        /// </summary>
        void initialize_internal(DB_ENTRY dbEntry, string id)
        {
            // Resets the write state, so a fresh item reports success (1) and no read-before-write
            // until a case below sets it.
            m_bWritten = false;
            m_bMustReadBeforeWrite = false;
            m_nWriteError = 1;

            // initialize calls this method only from version 121 on, so SPM_FACTOR is 2 here.
            // Positions 2n and 2n+1 share one register.
            SPM_FACTOR = m_version < 121 ? 1 : 2;

            m_Logger.Log("initialize 1", 10);
            // copyDBData splits "type:subtype" into m_DBData. Both strings are parsed from there
            // below.
            copyDBData(dbEntry);
            m_Logger.Log("initialize 2", 10);
            m_strID = id;

            try
            {
                int nSub;
                // A null or empty type becomes empty. TryParse then fails and leaves nType 0, so
                // such an entry takes case 0, ByteNoOffset.
                string strType = (string.IsNullOrEmpty(m_DBData.strType) ? string.Empty : m_DBData.strType.Trim());
                string strSubType = (string.IsNullOrEmpty(m_DBData.strSubType) ? string.Empty : m_DBData.strSubType.Trim());
                int nPos = m_DBData.nPos;
                int nSecondPos = 0;
                // Example: nPos 11 gives numShift 1, so m_bLowByte is false and the item starts in
                // the high byte. nPos 10 gives numShift 0 and a low-byte start.
                int numShift = nPos % SPM_FACTOR;
                int numRegisters = 1;
                m_bLowByte = ((numShift == 0) || (nPos == 0));
                m_bLowByte1 = true;

                m_Logger.Log("initialize 3 item:" + m_strID + "  strType : " + strType + " strSubType:" + strSubType, 10);
                m_Logger.Log("initialize 3 item:" + m_strID + "  strType : " + strType + " strSubType:" + strSubType, 10);
                int numOdSet = 0;
                // A subtype may carry a second position after a comma. For example "3,12" gives
                // nSub 3 and nSecondPos 12. Only ErrMsgCodeFrom2Reg uses the second position for
                // an address.
                int nCommaPos = strSubType.IndexOf(',');

                if (nCommaPos != -1)
                {
                    string strSubTypeWithoutPos = strSubType.Substring(0, nCommaPos).Trim();
                    int.TryParse(strSubType.Substring(nCommaPos + 1).Trim(), out nSecondPos);
                    strSubType = strSubTypeWithoutPos;
                    m_bLowByte1 = ((nSecondPos % SPM_FACTOR == 0) || (nSecondPos == 0));
                }
                if (string.IsNullOrEmpty(strSubType))
                {
                    nSub = 0;
                }
                else
                {
                    // TryParse leaves nSub 0 when the subtype is not a number. Bit masks then use
                    // bit 0, and length-based types get no registers.
                    int.TryParse(strSubType, out nSub);
                }
                int.TryParse(strType, out int nType);
                // Types without a case add nothing, leaving m_registers empty. Later calls that
                // read m_registers[0] then throw.
                switch (nType)
                {
                    case 0:
                        {
                            m_type = DataType.ByteNoOffset;
                            // Example with offset 4000: nPos 11 gives (11-1)/2+4000 = 4005 in its
                            // high byte, and nPos 10 gives 4005 in its low byte, so the two
                            // positions share a word.
                            uint uiPOS = (uint)((nPos - numShift) / SPM_FACTOR + SPM_OFFSET);
                            m_registers.Add(uiPOS);
                            // A low-byte item keeps 0xFF00, the neighbour's high byte, when
                            // merged. A high-byte item keeps 0x00FF. Because half of the word
                            // belongs to another item, the word must be read before writing.
                            m_masks.Add(m_bLowByte ? (ushort)0xFF00u : (ushort)0xFFu);
                            m_bMustReadBeforeWrite = true;
                            break;
                        }
                    case 1:
                    {
                        m_type = DataType.Byte;
                        uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                        m_registers.Add(uiPOS);
                        m_masks.Add(m_bLowByte ? (ushort)0xFF00u : (ushort)0xFFu);
                        m_bMustReadBeforeWrite = true;
                        break;
                    }
                    case 21:
                        {
                            m_type = DataType.ByteWMZ1ModeOrTariff;
                            uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                            m_registers.Add(uiPOS);
                            // The ushort cast keeps every bit except the item's own. Example nSub
                            // 2: a low start gives 0xFFFB, clearing bit 2, and a high start gives
                            // 0xFBFF, clearing bit 10.
                            m_masks.Add((ushort)(m_bLowByte ? (0xFF00 | ~(1 << nSub)) : (0xFF | ~(256 << nSub))));
                            m_bMustReadBeforeWrite = true;
                            break;
                        }
                    case 2:
                        {
                            m_type = DataType.Int16Intel;
                            uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                            m_registers.Add(uiPOS);
                            // A low-byte start fits the 16-bit value in one register, whose mask 0
                            // replaces it entirely. A high-byte start spreads it over the high
                            // byte of uiPOS and the low byte of uiPOS+1, with masks 255 and 65280
                            // keeping the neighbours' halves.
                            if (!m_bLowByte)
                            {
                                m_registers.Add(uiPOS + 1);
                                m_masks.Add(255);
                                m_masks.Add(65280);
                                m_bMustReadBeforeWrite = true;
                            }
                            else
                            {
                                m_masks.Add(0);
                            }
                            break;
                        }
                    case 5:
                        {
                            m_type = DataType.ErrMsgCodeFrom2Reg;
                            uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                            // The error code uses two registers, one at the main position and one
                            // at the position after the comma. Each position takes its own shift.
                            uint uiPOS1 = (uint)((nSecondPos + numOdSet - nSecondPos % SPM_FACTOR) / SPM_FACTOR + SPM_OFFSET);
                            // Example: nPos 20 and second position 30 with offset 4000 give
                            // registers 4010 and 4015. Both masks clear only bit nSub, so the item
                            // owns one bit in each word.
                            m_registers.Add(uiPOS);
                            m_registers.Add(uiPOS1);
                            m_masks.Add((ushort)(~(1 << nSub)));
                            m_masks.Add((ushort)(~(1 << nSub)));
                            m_bMustReadBeforeWrite = true;
                            break;
                        }
                    case 6:
                        {
                            m_type = DataType.Int16IntelMDBReg;
                            // Modbus-register items use nPos as the register address directly,
                            // without offset or scaling. Only one whole register is used.
                            uint uiPOS = (uint)nPos;
                            m_registers.Add(uiPOS);
                            m_masks.Add(0);
                            break;
                        }
                    case 7:
                        {
                            m_type = DataType.Int16IntelMDBSollIst;
                            // Raw address as in case 6, but the two-register split for an odd nPos
                            // is the same as in Int16Intel.
                            uint uiPOS = (uint)nPos;
                            m_registers.Add(uiPOS);
                            if (!m_bLowByte)
                            {
                                m_registers.Add(uiPOS + 1);
                                m_masks.Add(255);
                                m_masks.Add(65280);
                                m_bMustReadBeforeWrite = true;
                            }
                            else
                            {
                                m_masks.Add(0);
                            }
                            break;
                        }
                    case 3:
                        {
                            m_type = DataType.ByteTemp;
                            uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                            m_registers.Add(uiPOS);
                            m_masks.Add(m_bLowByte ? (ushort)0xFF00u : (ushort)0xFFu);
                            m_bMustReadBeforeWrite = true;
                            break;
                        }
                    case 4:
                        {
                            m_type = DataType.ByteRoomRef;
                            uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                            m_registers.Add(uiPOS);
                            m_masks.Add(m_bLowByte ? (ushort)0xFF00u : (ushort)0xFFu);
                            m_bMustReadBeforeWrite = true;
                            break;
                        }
                    case 10:
                        {
                            m_type = DataType.DayOfYear;
                            uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                            m_registers.Add(uiPOS);
                            if (!m_bLowByte)
                            {
                                m_registers.Add(uiPOS + 1);
                                m_masks.Add(255);
                                m_masks.Add(65280);
                                m_bMustReadBeforeWrite = true;
                            }
                            else
                            {
                                m_masks.Add(0);
                            }
                            break;
                        }
                    case 15:
                        {
                            m_type = DataType.Text;
                            uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                            if (nSub == 1)
                            {
                                numRegisters = 1;
                            }
                            else
                            {
                                // nSub is the length in bytes. Example: nSub 10 from a low start
                                // needs 5 registers, from a high start 6, and nSub 5 from a low
                                // start needs 3. nSub 0 adds no register.
                                numRegisters = (nSub / 2) + (((nSub % 2 != 0) || !m_bLowByte) ? 1 : 0);
                            }
                            for (uint i = 0; i < numRegisters; i++)
                            {
                                m_registers.Add(uiPOS + i);
                                // The first register is fully owned only when the text starts in
                                // its low byte and is longer than one byte. Otherwise it keeps the
                                // other byte through mask 65280 or 255.
                                if (i == 0)
                                {
                                    if (m_bLowByte)
                                    {
                                        if (nSub == 1)
                                        {
                                            m_masks.Add(65280);
                                            m_bMustReadBeforeWrite = true;
                                        }
                                        else
                                        {
                                            m_masks.Add(0);
                                        }
                                    }
                                    else
                                    {
                                        m_masks.Add(255);
                                        m_bMustReadBeforeWrite = true;
                                    }
                                }
                                else if ((i + 1) < numRegisters)
                                {
                                    m_masks.Add(0);
                                }
                                else if ((nSub % 2) == 0)
                                {
                                    if (m_bLowByte)
                                    {
                                        m_masks.Add(0);
                                    }
                                    else
                                    {
                                        m_masks.Add(65280);
                                        m_bMustReadBeforeWrite = true;
                                    }
                                }
                                else
                                {
                                    // For an odd length the last register is half used from a low
                                    // byte start, which keeps the high byte, and fully used from a
                                    // high byte start.
                                    if (m_bLowByte)
                                    {
                                        m_masks.Add(65280);
                                    }
                                    else
                                    {
                                        m_masks.Add(0);
                                    }
                                    m_bMustReadBeforeWrite = true;
                                }
                            }
                            break;
                        }
                    case 16:
                        {
                            // Same register and mask layout as Text. Only GetValue and SetValue
                            // treat the bytes as hex digits instead of ASCII.
                            m_type = DataType.ByteArray;
                            uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                            if (nSub == 1)
                            {
                                numRegisters = 1;
                            }
                            else
                            {
                                numRegisters = (nSub / 2) + (((nSub % 2 != 0) || !m_bLowByte) ? 1 : 0);
                            }
                            for (uint j = 0; j < numRegisters; j++)
                            {
                                m_registers.Add(uiPOS + j);
                                if (j == 0)
                                {
                                    if (m_bLowByte)
                                    {
                                        if (nSub == 1)
                                        {
                                            m_masks.Add(65280);
                                            m_bMustReadBeforeWrite = true;
                                        }
                                        else
                                        {
                                            m_masks.Add(0);
                                        }
                                    }
                                    else
                                    {
                                        m_masks.Add(255);
                                        m_bMustReadBeforeWrite = true;
                                    }
                                }
                                else if ((j + 1) < numRegisters)
                                {
                                    m_masks.Add(0);
                                }
                                else if ((nSub % 2) == 0)
                                {
                                    if (m_bLowByte)
                                    {
                                        m_masks.Add(0);
                                    }
                                    else
                                    {
                                        m_masks.Add(65280);
                                        m_bMustReadBeforeWrite = true;
                                    }
                                }
                                else
                                {
                                    if (m_bLowByte)
                                    {
                                        m_masks.Add(65280);
                                    }
                                    else
                                    {
                                        m_masks.Add(0);
                                    }
                                    m_bMustReadBeforeWrite = true;
                                }
                            }
                            break;
                        }
                    case 17:
                        {
                            m_type = DataType.Int16IntelElement;
                            uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                            m_registers.Add(uiPOS);
                            if (!m_bLowByte)
                            {
                                m_registers.Add(uiPOS + 1);
                                m_masks.Add(255);
                                m_masks.Add(65280);
                                m_bMustReadBeforeWrite = true;
                            }
                            else
                            {
                                m_masks.Add(0);
                            }
                            break;
                        }
                    case 18:
                        {
                            m_type = DataType.ArrayOf12Bytes;
                            uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                            // Twelve bytes fill 6 registers from a low start, or 7 from a high
                            // start with a partly used first and last register.
                            numRegisters = 6 + (!m_bLowByte ? 1 : 0);
                            for (uint k = 0; k < numRegisters; k++)
                            {
                                m_registers.Add(uiPOS + k);
                                if (k == 0)
                                {
                                    if (m_bLowByte)
                                    {
                                        if (nSub == 1)
                                        {
                                            m_masks.Add(65280);
                                            m_bMustReadBeforeWrite = true;
                                        }
                                        else
                                        {
                                            m_masks.Add(0);
                                        }
                                    }
                                    else
                                    {
                                        m_masks.Add(255);
                                        m_bMustReadBeforeWrite = true;
                                    }
                                }
                                else if ((k + 1) < numRegisters)
                                {
                                    m_masks.Add(0);
                                }
                                else if (m_bLowByte)
                                {
                                    m_masks.Add(0);
                                }
                                else
                                {
                                    m_masks.Add(65280);
                                    m_bMustReadBeforeWrite = true;
                                }
                            }
                            break;
                        }
                    case 19:
                        {
                            // Coils use nPos as the coil address directly, and the item switches
                            // to the coil read and write calls.
                            m_type = DataType.CoilByte;
                            m_MDBtype = MDBTYPE.COIL;
                            uint uiPOS = (uint)nPos;
                            m_registers.Add(uiPOS);
                            m_masks.Add(0);
                            break;
                        }
                    case 20:
                        {
                            m_type = DataType.BitsInByte;
                            uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                            m_registers.Add(uiPOS);
                            // A subtype above 7 names a bit of the whole register. 0 to 7 name a
                            // bit of the item's own byte, shifted to bits 8 to 15 for a high
                            // start.
                            if (nSub > 7)
                            {
                                m_masks.Add((ushort)(~(1 << nSub)));
                            }
                            else
                            {
                                m_masks.Add((ushort)(m_bLowByte ? (0xFF00 | ~(1 << nSub)) : (0xFF | ~(256 << nSub))));
                                m_bMustReadBeforeWrite = true;
                            }
                            break;
                        }
                    case 22:
                        {
                            // nSub consecutive raw registers starting at nPos, each fully owned.
                            // nSub 0 adds none.
                            int nCount = nSub;
                            m_type = DataType.Int16IntelMDBRegArray;
                            uint uiPOS = (uint)nPos;
                            for (int m = 0; m < nCount; m++)
                            {
                                m_registers.Add(uiPOS + ((uint)m));
                                m_masks.Add(0);
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown but not rethrown, so initialize continues and the item keeps
                // whatever registers were added before the error.
                showMessage("Element id=" + id + "\r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Builds the layout for versions below 121, where each position is its own register and
        /// many types use only the low byte of each register. Parsing uses int.Parse, so an empty
        /// or non-numeric type throws FormatException out of initialize.
        /// </summary>
        void initialize_internal_old(DB_ENTRY dbEntry, string id)
        {
            m_bWritten = false;
            m_bMustReadBeforeWrite = false;
            m_nWriteError = 1;

            // initialize calls this method only below version 121, so SPM_FACTOR is 1 here.
            // numShift is then 0 and m_bLowByte is true for every position.
            SPM_FACTOR = m_version < 121 ? 1 : 2;

            m_Logger.Log("initialize 1", 10);
            copyDBData(dbEntry);
            m_Logger.Log("initialize 2", 10);

            int nSub;
            string strType = m_DBData.strType.Trim();
            string strSubType = m_DBData.strSubType.Trim();
            int nPos = m_DBData.nPos;
            int numPos = 0;
            int numShift = nPos % SPM_FACTOR;
            int numOffset = 1;
            m_bLowByte = (numShift == 0 || nPos == 0);
            m_bLowByte1 = true;
            m_strID = id;
            string strSubType_without_pos = strSubType;
            m_Logger.Log("initialize 3 item:" + m_strID + "  strType : " + strType + " strSubType:" + strSubType, 10);
            m_Logger.Log("initialize 3 item:" + m_strID + "  strType : " + strType + " strSubType:" + strSubType, 10);
            int numOdSet = 0;
            int numSecondpos = strSubType.IndexOf(',');

            if (numSecondpos != -1)
            {
                strSubType_without_pos = strSubType.Substring(0, numSecondpos).Trim();
                int.TryParse(strSubType.Substring(numSecondpos + 1).Trim(), out numPos);
                strSubType = strSubType_without_pos;
                m_bLowByte1 = (numPos % SPM_FACTOR == 0 || numPos == 0);

            }
            if (strSubType == string.Empty)
            {
                //not based on a Bit mask
                nSub = 0;
            }
            else
            {
                // The subtype part before any comma must be a number here. An empty subtype gives
                // 0.
                nSub = int.Parse(strSubType);//may be bit or pos
            }

            switch (int.Parse(strType.Trim()))
            {

                case (int)DataType.ByteNoOffset:
                    {
                        m_type = DataType.ByteNoOffset;
                        // With SPM_FACTOR 1 this is nPos + SPM_OFFSET. For example nPos 25 gives
                        // register 4025.
                        uint uiPOS = (uint)((nPos - numShift) / SPM_FACTOR + SPM_OFFSET);
                        m_registers.Add(uiPOS);
                        m_masks.Add((ushort)((m_bLowByte) ? 0xFF00 : 0x00FF));
                        m_bMustReadBeforeWrite = false;
                        break;
                    }

                case (int)DataType.Byte:
                    {
                        m_type = DataType.Byte;
                        uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                        m_registers.Add(uiPOS);
                        m_masks.Add((ushort)((m_bLowByte) ? 0xFF00 : 0x00FF));
                        m_bMustReadBeforeWrite = false;
                        break;
                    }

                case (int)DataType.ByteWMZ1ModeOrTariff:
                    {
                        m_type = DataType.ByteWMZ1ModeOrTariff;
                        uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                        m_registers.Add(uiPOS);
                        // Same single-bit mask idea as the newer layout. For a high start the
                        // cleared bit is nSub+8.
                        m_masks.Add((ushort)(m_bLowByte ? (0xFF00 | ~(1 << nSub)) : (0x00FF | ~(1 << (nSub + 8)))));
                        m_bMustReadBeforeWrite = true;
                        break;
                    }

                case (int)DataType.Int16Intel:
                    {
                        m_type = DataType.Int16Intel;
                        uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                        m_registers.Add(uiPOS);
                        if (m_version < 121)
                        {
                            // register + 1 is added !
                            m_registers.Add(uiPOS + 1);
                            // Each of the two registers carries one byte of the value in its low
                            // half. 0xff00 keeps the high halves, and GetValue_Internal_Old and
                            // SetValue_Internal_Old use one byte per register to match.
                            m_masks.Add(0xff00);
                            m_masks.Add(0xff00);
                            m_bMustReadBeforeWrite = false;
                        }
                        else
                        {
                            if (!m_bLowByte)
                            {
                                m_registers.Add(uiPOS + 1);
                                m_masks.Add(0x00ff);
                                m_masks.Add(0xff00);
                                m_bMustReadBeforeWrite = false;
                            }
                            else
                            {
                                m_masks.Add(0);
                            }
                        }
                        break;
                    }

                case (int)DataType.ErrMsgCodeFrom2Reg:
                    {
                        m_type = DataType.ErrMsgCodeFrom2Reg;
                        uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                        // The error-code item gets four registers in address order, the order in
                        // which GetValue_Internal_Old reads them after sorting: main, main+1,
                        // second and second+1. Bits 0 to 7 sit in main and second, bits 8 to 15 in
                        // the registers after them; each register keeps every bit but the item's.
                        uint uiPOS1 = (uint)((numPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                        m_registers.Add(uiPOS);
                        m_masks.Add((ushort)(~((1 << nSub) & 0xff)));
                        m_registers.Add(uiPOS + 1);
                        m_masks.Add((ushort)(~((1 << nSub) >> 8)));
                        m_registers.Add(uiPOS1);
                        m_masks.Add((ushort)(~((1 << nSub) & 0xff)));
                        m_registers.Add(uiPOS1 + 1);
                        m_masks.Add((ushort)(~((1 << nSub) >> 8)));
                        m_bMustReadBeforeWrite = true;
                        break;
                    }

                case (int)DataType.Int16IntelMDBReg:
                    {
                        m_type = DataType.Int16IntelMDBReg;
                        uint uiPOS = (uint)(nPos);
                        m_registers.Add(uiPOS);
                        m_masks.Add(0);
                        break;
                    }

                case (int)DataType.Int16IntelMDBSollIst:
                    {
                        m_type = DataType.Int16IntelMDBSollIst;
                        uint uiPOS = (uint)(nPos);
                        m_registers.Add(uiPOS);
                        if (m_version < 121)
                        {
                            // register + 1 is added !
                            m_registers.Add(uiPOS + 1);
                            m_masks.Add(0xff00);
                            m_masks.Add(0xff00);
                            m_bMustReadBeforeWrite = false;
                        }
                        else
                        {
                            if (!m_bLowByte)
                            {
                                m_registers.Add(uiPOS + 1);
                                m_masks.Add(0x00ff);
                                m_masks.Add(0xff00);
                                m_bMustReadBeforeWrite = false;
                            }
                            else
                            {
                                m_masks.Add(0);
                            }
                        }
                        break;
                    }

                case (int)DataType.ByteTemp:
                    {
                        m_type = DataType.ByteTemp;
                        uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                        m_registers.Add(uiPOS);
                        m_masks.Add((ushort)((m_bLowByte) ? 0xFF00 : 0x00FF));
                        m_bMustReadBeforeWrite = false;
                        break;
                    }

                case (int)DataType.ByteRoomRef:
                    {
                        m_type = DataType.ByteRoomRef;
                        uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                        m_registers.Add(uiPOS);
                        m_masks.Add((ushort)((m_bLowByte) ? 0xFF00 : 0x00FF));
                        m_bMustReadBeforeWrite = false;
                        break;
                    }

                case (int)DataType.DayOfYear:
                    {
                        m_type = DataType.DayOfYear;
                        uint uiPOS = (uint)((nPos + numOdSet - numShift) / SPM_FACTOR + SPM_OFFSET);
                        m_registers.Add(uiPOS);
                        if (m_version < 121)
                        {
                            // register + 1 is added !
                            m_registers.Add(uiPOS + 1);
                            m_masks.Add(0xff00);
                            m_masks.Add(0xff00);
                            m_bMustReadBeforeWrite = false;
                        }
                        break;
                    }

                case (int)DataType.Text:
                    {
                        m_type = DataType.Text;
                        // Older text uses one register per character, so nSub characters take nSub
                        // registers from nPos+SPM_OFFSET, each holding its byte in the low half.
                        uint uiPOS = (uint)(nPos + numOdSet + SPM_OFFSET);
                        numOffset = nSub;
                        for (uint i = 0; i < numOffset; i++)
                        {
                            m_registers.Add(uiPOS + i);
                            m_masks.Add(0xff00);
                            m_bMustReadBeforeWrite = false;
                        }
                        break;
                    }

                case (int)DataType.ByteArray:
                    {
                        nSub = int.Parse(strSubType);
                        m_type = DataType.ByteArray;
                        uint uiPOS = (uint)(nPos + numOdSet + SPM_OFFSET);
                        numOffset = nSub;
                        for (uint i = 0; i < numOffset; i++)
                        {
                            m_registers.Add(uiPOS + i);
                            m_masks.Add(0xff00);
                            m_bMustReadBeforeWrite = false;
                        }
                        break;
                    }

                case (int)DataType.Int16IntelElement:
                    {
                        m_type = DataType.Int16IntelElement;
                        // Two registers for the 16-bit element, one byte in the low half of each.
                        uint uiPOS = (uint)(nPos + numOdSet + SPM_OFFSET);
                        m_registers.Add(uiPOS);
                        m_registers.Add(uiPOS + 1);
                        m_masks.Add(0xff00);
                        m_masks.Add(0xff00);
                        m_bMustReadBeforeWrite = false;
                        break;
                    }

                case (int)DataType.ArrayOf12Bytes:
                    {
                        m_type = DataType.ArrayOf12Bytes;
                        uint uiPOS = (uint)(nPos + numOdSet + SPM_OFFSET);
                        // Twelve registers, one byte each in the low half.
                        numOffset = 12;
                        for (uint i = 0; i < numOffset; i++)
                        {
                            m_registers.Add(uiPOS + i);
                            m_masks.Add(0xff00);
                            m_bMustReadBeforeWrite = false;
                        }
                        break;
                    }

                case (int)DataType.CoilByte:
                    {
                        m_type = DataType.CoilByte;
                        m_MDBtype = MDBTYPE.COIL;
                        uint POS = (uint)(nPos);
                        m_registers.Add(POS);
                        m_masks.Add(0);
                        m_bMustReadBeforeWrite = false;
                        break;
                    }

                case (int)DataType.BitsInByte:
                    {
                        m_type = DataType.BitsInByte;
                        uint uiPOS = (uint)(nPos + numOdSet + SPM_OFFSET);
                        // Example: nSub 10 uses register uiPOS+1 with bit 2 and mask 0xFFFB. nSub
                        // 3 uses uiPOS with bit 3.
                        int nBit = nSub % 8;
                        if (nSub > 7)
                        {
                            m_registers.Add(uiPOS + 1);
                            m_masks.Add((ushort)~(1 << nBit));
                        }
                        else
                        {
                            m_registers.Add(uiPOS);
                            m_masks.Add((ushort)~(1 << nBit));
                            m_bMustReadBeforeWrite = true;
                        }
                        break;
                    }

                default:
                    // An unknown type adds no register, with the same effect on later calls as an
                    // empty list.
                    return;
            }
        }

        /// <summary>
        /// Copies the entry's flags and position, and splits strType at ':'. Example: "21:3,40"
        /// gives type "21" and subtype "3,40", and a type without a colon gives an empty subtype.
        /// </summary>
        void copyDBData(DB_ENTRY dbEntry)
        {
            try
            {
                String[] strRead = dbEntry.strType.Split(':');

                m_DBData.nPos = dbEntry.nPos;
                m_DBData.strSubType = strRead.Length > 1 ? strRead[1] : string.Empty;
                m_DBData.strType = strRead[0];
                m_DBData.bOfflineWrite = dbEntry.bOfflineWrite;
                m_DBData.bOnlineWrite = dbEntry.bOnlineWrite;
                m_DBData.bOfflineRead = dbEntry.bOfflineRead;
                m_DBData.bOnlineRead = dbEntry.bOnlineRead;
                m_DBData.bOnlineReset = dbEntry.bOnlineReset;
            }
            catch (Exception err)
            {
                // A failure, such as a null strType, is only logged. Fields assigned before the
                // failure keep their new values, and the rest keep what they had.
                m_Logger.Log("tom was hast du denn gemacht >> " + err.Message + err.StackTrace, 10);
            }
        }

        /// <summary>
        /// Tells whether the item's registers lie in the range starting at SPM_OFFSET. ReadData and
        /// WriteData use it to choose a read or write path.
        /// </summary>
        public bool InEEPROM()
        {
            // Sorting makes m_registers[0] the lowest address. An empty list makes this index
            // throw.
            m_registers.Sort();
            if (m_strID == "7150")
            {
                m_Logger.Log(string.Format("CKTCommItem : ID = {0} InEEPROM : {1} ", m_strID, "entring"), 10);
            }
            if (m_strID == "7150")
            {
                m_Logger.Log(string.Format("CKTCommItem : ID = {0} InEEPROM : {1} ", m_strID, "leaving"), 10);
            }
            // The end limit is 6000 below version 121 or 6047 from 121 on with offset 4000, and
            // 52624 for any other offset. Example: registers 4010 to 4012 at version 200 give
            // 4010+3 = 4013, which is not above 6047, so the result is true.
            bool bRet = m_registers[0] >= SPM_OFFSET ? ( m_registers[0] + m_registers.Count <= ( (SPM_OFFSET==4000)?((m_version< 121)?6000:6047):52624) ) : false ;

            if (!bRet)
            {
                m_Logger.Log(string.Format("InEEPROM  m_strID={0}  m_registers[0]={1}  Count={2}", m_strID, m_registers[0], m_registers.Count), 10);
            }

            return bRet;
        }

        public ushort GetEepromStart()
        {
            // The cast holds both offsets used here, 4000 and 50000, since a ushort goes to 65535.
            return (ushort)(SPM_OFFSET);
        }

        /// <summary>
        /// Attaches every register of the item to a block in the shared list, reusing a block that
        /// already spans them or adding a new one. Each register goes into m_BlockMap once, so a
        /// second call for the same item throws on Dictionary.Add.
        /// </summary>
        public void AddRegistersToBlocks(ref List<C55xxBlock> theList)
        {
            C55xxBlock block;

            // A new block is always made for the first item in the list, and for Modbus-register
            // items below version 185, so those items never share a block.
            if ((theList.Count == 0) || (((m_type == DataType.Int16IntelMDBReg) || (m_type == DataType.Int16IntelMDBSollIst)) && (m_version < 185)))
            {
                block = new C55xxBlock();
                if (m_registers.Count == 0)
                {
                    m_Logger.Log("AddRegistersToBlocks : empty registers by item : " + m_strID, 10);
                }
                else
                {
                    m_Logger.Log("AddRegistersToBlocks : none-empty " + m_registers.Count.ToString() + " registers by item : " + m_strID, 10);
                }
                m_registers.Sort();
                // Below version 185 the block spans exactly the item's registers, e.g. 4010 to
                // 4012. From 185 on it takes the whole range from the Konstants table that
                // contains the first register.
                if (m_version < 185)
                {
                    block.nStart = (int)m_registers[0];
                    block.nEnd = (int)m_registers[m_registers.Count - 1];
                }
                else
                {
                    if (this.m_MDBtype == MDBTYPE.COIL)
                    {
                        // Relies on the table having a range that contains the register. The start
                        // and end of that range are read without a check.
                        BlockRange tmp = Konstants.COIL_Blocks.Find(c => c.Contains((int)m_registers[0]));

                        block.nStart = tmp.start;
                        block.nEnd = tmp.end;

                        m_Logger.Log("AddRegistersToBlocks : COILS BLock[start = "+tmp.start.ToString()+",  end =  "+tmp.end.ToString()+"]", 10);
                    }
                    else
                    {
                        BlockRange tmp = Konstants.HR_Blocks.Find(c => c.Contains((int)m_registers[0]));

                        block.nStart = tmp.start;
                        block.nEnd = tmp.end;
                        m_Logger.Log("AddRegistersToBlocks : HR BLock[start = " + tmp.start.ToString() + ",  end =  " + tmp.end.ToString() + "]", 10);
                    }
                }
                theList.Add(block);
                for (int i = 0; i < m_registers.Count; i++)
                {
                    m_BlockMap.Add(m_registers[i], block);
                }
                m_Logger.Log("AddRegistersToBlocks : a new block start=" + block.nStart.ToString() + "  end=" + block.nEnd.ToString(), 10);
            }
            else
            {
                bool bFound = false;
                m_Logger.Log("AddRegistersToBlocks : stage 2 at item : " + m_strID, 10);
                // Looks for the first block that spans all of the item's registers, from lowest to
                // highest.
                foreach (C55xxBlock block2 in theList)
                {
                    m_registers.Sort();

                    if ((block2.nStart <= m_registers[0]) && (block2.nEnd >= ((int)m_registers[m_registers.Count - 1])))
                    {
                        if (this.m_MDBtype == MDBTYPE.COIL)
                        {
                            m_Logger.Log("AddRegistersToBlocks : COILS BLock[start = " + block2.nStart.ToString() + ",  end =  " + block2.nEnd.ToString() + "]", 10);
                        }
                        bFound = true;
                        for (int j = 0; j < m_registers.Count; j++)
                        {
                            this.m_BlockMap.Add(m_registers[j], block2);
                        }
                        // Dating the shared block back by DECAY_TIME makes the next ReadData fetch
                        // it again, so the new item's registers get real data.
                        block2.timeStamp = CPerformanceCounter.getAbsoluteMS() - DECAY_TIME;
                    }
                    if (bFound)
                    {
                        break;
                    }
                }
                m_Logger.Log("AddRegistersToBlocks : stage 3 at item : " + m_strID + "  found =" + bFound.ToString(), 10);
                if (!bFound)
                {
                    block = new C55xxBlock();
                    m_registers.Sort();
                    if (m_registers.Count == 0)
                    {
                        m_Logger.Log("AddRegistersToBlocks : empty registers by item : " + m_strID, 10);
                    }
                    if (this.m_MDBtype == MDBTYPE.COIL)
                    {
                        BlockRange tmp = Konstants.COIL_Blocks.Find(c => c.Contains((int)m_registers[0]));
                        block.nStart = tmp.start;
                        block.nEnd = tmp.end;

                        m_Logger.Log("AddRegistersToBlocks : COILS BLock[start = " + tmp.start.ToString() + ",  end =  " + tmp.end.ToString() + "]", 10);
                    }
                    else
                    {
                        try
                        {
                            // This Contains takes the item's first and last register. A range is
                            // used only if its end also covers the last register. Otherwise the
                            // block spans exactly the item's registers.
                            BlockRange tmp = Konstants.HR_Blocks.Find(c => c.Contains((int)m_registers[0],(int)(m_registers[m_registers.Count - 1])));

                            if (tmp != null && tmp.end >= m_registers[m_registers.Count - 1])
                            {
                                block.nStart = tmp.start;
                                block.nEnd = tmp.end;
                            }
                            else
                            {
                                block.nStart = (int)m_registers[0];
                                block.nEnd = (int)m_registers[m_registers.Count - 1];
                            }
                        }
                        catch (Exception err)
                        {
                            // A failed lookup is shown, and the block is still added with whatever
                            // start and end it has.
                            showMessage(err.Message);
                        }
                    }
                    theList.Add(block);
                    for (int j = 0; j < m_registers.Count; j++)
                    {
                        this.m_BlockMap.Add(m_registers[j], block);
                    }
                    bFound = true;
                }
            }
        }

        /// <summary>
        /// Prepares a write: SetValue turns m_strValue into the item's bits in m_DataMap, then each
        /// word is merged into its block and the block's modified flags are set. WriteData sends
        /// the blocks afterwards.
        /// </summary>
        public void AddDataToBlocks()
        {
            m_Logger.Log("AddDataToBlocks 1",10);
            SetValue();
            m_Logger.Log("AddDataToBlocks 2", 10);
            ushort usOldValue = 0;
            ushort usNewValue = 0;

            foreach (uint uiRegister in m_registers)
            {
                C55xxBlock block;
                if (m_BlockMap.TryGetValue(uiRegister, out block))
                {
                    usNewValue = 0;
                    // A register SetValue did not fill gives 0, so only the old bits kept by the
                    // mask survive in that word.
                    m_DataMap.TryGetValue(uiRegister, out usNewValue);
                    m_Logger.Log("AddDataToBlocks Block[" + block.nStart.ToString()+", " + block.nEnd.ToString()+"]", 10);

                    m_Logger.Log("AddDataToBlocks 3 length=" + block.data.Length.ToString()+" regigiter - aBlockstart =" + ((int)(uiRegister) - block.nStart).ToString(), 10);
                    // Grows the block when the register lies past its data. Example: a block from
                    // 4000 holding 10 words and register 4012 is resized to 13 words, with the new
                    // words 0.
                    if (block.data.Length < (uiRegister - block.nStart) + 1)
                    {
                        m_Logger.Log("AddDataToBlocks 3.5 item " + m_strID + " will assert unconditionaly", 10);
                        int nOldLength = block.data.Length;
                        Array.Resize(ref block.data, (int)uiRegister - block.nStart + 1);
                        block.data[uiRegister - block.nStart] = 0;
                        Array.Resize(ref block.modified, (int)uiRegister - block.nStart + 1);
                        block.modified[uiRegister - block.nStart] = 0;
                        m_Logger.Log("AddDataToBlocks Block[" + block.nStart.ToString() + ", " + block.nEnd.ToString() + "]" + "  Old Length = " + nOldLength.ToString() +
                            " new length = "+ block.data.Length.ToString(), 10);

                        for (int nFill = nOldLength; nFill < block.data.Length; nFill++)
                        {
                            block.data[nFill] = 0;
                            block.modified[nFill] = 0;
                        }
                    }
                    m_Logger.Log("AddDataToBlocks 3.5 item " + m_strID + " will assert if register: " + uiRegister.ToString() + " is more than 300 from start", 10);

                    // The block's current word, from the last read or from earlier items' merges,
                    // supplies the bits that belong to other items.
                    usOldValue = block.data[uiRegister - block.nStart];
                    // IndexOf returns the first position of the register in m_registers, and that
                    // position selects its mask.
                    ushort usMask = m_masks[m_registers.IndexOf(uiRegister)];
                    if (m_type == DataType.BitsInByte)
                    {
                        // Example: old word 0x12AB, mask 0xFF00 and new value 0x0034 give 0x1234.
                        // The neighbour's high byte stays and the item's low byte is replaced.
                        ushort usNew = (ushort)(usNewValue | (usOldValue & usMask));
                        string oldValue = string.Format("{0:X4}", usOldValue);
                        string newValue = string.Format("{0:X4}", usNew);
                        string mask = string.Format("{0:X4}", usMask);
                        m_Logger.Log("AddDataToBlocks Item:" + m_strID + " Register:" + uiRegister.ToString() + "  old value:" + oldValue + "  new Value:" + newValue + " mask:" + mask,10);

                        block.data[uiRegister - block.nStart] = usNew;
                        m_Logger.Log("AddDataToBlocks 4", 10);
                        // Flag 1 marks the low byte and flag 2 the high byte. Because they are
                        // ORed, two items sharing a word together leave 3.
                        block.modified[uiRegister - block.nStart] = (byte)(m_bLowByte ? block.modified[uiRegister - block.nStart] | 1 : block.modified[uiRegister - block.nStart] | 2);
                    }
                    else
                    {
                        ushort usNew = (ushort)(usNewValue | (usOldValue & usMask));
                        string oldValue = string.Format("{0:X4}", usOldValue);
                        string newValue = string.Format("{0:X4}", usNew);
                        string mask = string.Format("{0:X4}", usMask);
                        m_Logger.Log("AddDataToBlocks Item:" + m_strID + " Register:" + uiRegister.ToString() + "  old value:" + oldValue + "  new Value:" + newValue + " mask:" + mask,10);
                        block.data[uiRegister - block.nStart] = usNew;
                        m_Logger.Log("AddDataToBlocks 4", 10);
                        block.modified[uiRegister - block.nStart] = (byte)(m_bLowByte ? block.modified[uiRegister - block.nStart] | 1 : block.modified[uiRegister - block.nStart] | 2);
                    }
                    #region ct002
                    if ((m_type == DataType.ByteWMZ1ModeOrTariff) | (m_type == DataType.BitsInByte) | (m_type == DataType.ErrMsgCodeFrom2Reg))
                    {
                        block.modified[uiRegister - block.nStart] = (byte)(m_bLowByte ? block.modified[uiRegister - block.nStart] | 1 : block.modified[uiRegister - block.nStart] | 2);
                    }
                    // Error-code items and bit items whose first mask is 0 mark both halves as
                    // modified.
                    if (  (m_type == DataType.ErrMsgCodeFrom2Reg) |
                        ((m_type == DataType.BitsInByte) && (m_masks[0] == 0)) )
                        {
                        block.modified[uiRegister - block.nStart] = 3;
                    }
                    #endregion

                }
                else
                {
                    // A register without a block is only logged, so its new value is dropped.
                    m_Logger.Log("AddDataToBlocks 3.5 item " + m_strID + " will assert becaus register: " + uiRegister.ToString() + " is not in a block", 10);
                }

            }
        }
        /// <summary>
        /// Refreshes stale blocks from the device, copies the item's words into m_DataMap and
        /// decodes them with GetValue unless bBuffersOnly is set. Returns 0 on success. Device
        /// codes -1 to -3 are logged and returned as 0 without decoding, and any other non-zero
        /// result is returned at once.
        /// </summary>
        public int ReadData(bool bBuffersOnly=false)
        {
            if (bBuffersOnly)
            {
                m_Logger.Log(string.Format("CKTCommItem : ReadData ID={0} bBuffersOnly={1} Data-Type={2}", m_strID, bBuffersOnly, m_type), 10);
            }
            int nRet = 0;
            bool bRead = false;
            bool bReadBlock = true;
            // One pass per m_BlockMap entry, that is per register, so a block shared by several
            // registers comes up several times. After its first read the fresh timestamp makes
            // later passes skip the device call.
            foreach (KeyValuePair<uint, C55xxBlock> pairblock in m_BlockMap)
            {
                C55xxBlock block = pairblock.Value;
                bRead = false;
                bReadBlock = true;

                m_Logger.Log(string.Format("CKTCommItem : ReadData Time={0} - TimeStamp={1} = {2} ", CPerformanceCounter.getAbsoluteMS(), block.timeStamp, CPerformanceCounter.getAbsoluteMS() - block.timeStamp), 10);
                m_Logger.Log(string.Format("CKTCommItem : ReadData Time={0} - TimeStamp={1} = {2} ", CPerformanceCounter.getAbsoluteMS(), block.timeStamp, CPerformanceCounter.getAbsoluteMS() - block.timeStamp), 10);

                // Only blocks at least DECAY_TIME old are read. A fresh block goes straight to the
                // copy step with bRead false, so its timestamp is kept.
                if ((CPerformanceCounter.getAbsoluteMS() - block.timeStamp) >= DECAY_TIME)
                {
                    if (block.data.Length == 0)
                    {
                        // A block without data gets one word per address. For example a block from
                        // 4000 to 4099 gets 100 words.
                        block.data = new ushort[block.nEnd - block.nStart + 1];
                        block.modified = new byte[block.nEnd - block.nStart + 1];
                    }

                    int i = 0;

                    // Every word is set to 0xFFFF first, so words the device does not return, or
                    // blocks that are skipped, show up as 0xFFFF.
                    foreach (ushort usOld in block.data)
                    {
                        block.data[i++] = 0xffff;
                    }

                    i = 0;

                    foreach (byte usOld in block.modified)
                    {
                        block.modified[i++] = 0;
                    }
                    String strTest = "reading block[" + block.nStart.ToString() + " - " + block.nEnd.ToString() + "] ";

                    if (m_MDBtype == MDBTYPE.HR)
                    {
                        m_registers.Sort();
                        if (m_version < 121)
                        {
                            // Below version 121 one block read is used for two-word
                            // Modbus-register blocks and for items below register 4000, capped at
                            // 2000 words.
                            if (((block.data.Length == 2) && ((m_type == DataType.Int16IntelMDBReg) || (m_type == DataType.Int16IntelMDBSollIst))) || (m_registers[0] < 4000))
                            {
                                nRet += CKTCommPInvoke.KTCommPIReadHRBlock((uint)block.nStart, (uint)Math.Min(block.data.Length, 2000), block.data);

                                if (nRet != 0)
                                {
                                    m_Logger.Log(string.Format("CKTCommItem : ID = {0}  data read with nError = {1} ", m_strID, nRet), 10);
                                }
                            }
                            else
                            {
                                // This path refreshes the block but skips copying into m_DataMap
                                // on this pass. A later pass for another register of the same
                                // block, now fresh, does the copy.
                                bReadBlock = false;
                                if (bBuffersOnly)
                                {
                                    m_Logger.Log(string.Format("CKTCommItem : ID = {0}  reading data  {1} ", m_strID, strTest), 10);
                                }

                                if ((m_type == DataType.Int16IntelMDBReg) || (m_type == DataType.Int16IntelMDBSollIst) || InEEPROM())
                                {
                                    nRet += CKTCommPInvoke.KTCommPIReadHRBlock(
                                        (uint)block.nStart,
                                        (uint)Math.Min(block.data.Length, 6000 - block.nStart),
                                        block.data);
                                    m_Logger.Log(string.Format("CKTCommItem : ID = {0}  start={1}   length = {2}  Error={3}", m_strID, block.nStart, block.data.Length, nRet), 10);
                                }
                                else
                                {
                                    if (!InEEPROM())
                                    {
                                        // Items outside the range return -60 through the final
                                        // else below.
                                        nRet = -60;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // From version 185, for single-word Modbus-register blocks, or from
                            // register 4000 up, the whole block is read in one call. Otherwise
                            // each word is read on its own.
                            if ((m_version >= 185) || ((block.data.Length < 2) && (m_type == DataType.Int16IntelMDBReg)) || (m_registers[0] >= 4000))
                            {
                                // With offset 4000 only blocks starting at or below 4000 +
                                // MAX_EEPROM/2 are read, e.g. 5400 with 2800. Later blocks are
                                // skipped with nRet 0 and keep their 0xFFFF fill.
                                if (SPM_OFFSET != 4000 || (SPM_OFFSET == 4000 && block.nStart <= SPM_OFFSET + MAX_EEPROM / 2))
                                {
                                    // Item "7226" below version 300 is not read. Its block keeps
                                    // the 0xFFFF fill but is still stamped and copied as if read.
                                    if (m_strID == "7226" && m_version < 300)
                                    {
                                        nRet = 0;
                                    }
                                    else
                                    {
                                        m_Logger.Log(string.Format("CKTCommItem : ID = {0}  before reading  block.nStart = {1}, block.nEnd = {2}  nError = {3} ", m_strID, block.nStart, block.nEnd, nRet), 10);
                                        nRet += CKTCommPInvoke.KTCommPIReadHRBlock((uint)block.nStart, (uint)(block.data.Length), block.data);

                                        // The three device codes are logged with their text and
                                        // cleared to 0, so the pass continues as a success with
                                        // whatever data the block holds.
                                        if (nRet == -1 | nRet == -2 | nRet == -3)
                                        {
                                            string source = (nRet == -1) ? " illegal function" : ((nRet == -2) ? "illegal data adddress" : "illegal data value");
                                            m_Logger.Log("CKTCommItem : ReadData item :" + m_strID + "error : " + source, 10);
                                            m_Logger.Log("CKTCommItem : ReadData item :" + m_strID + "error : " + source, 10);
                                            nRet = 0;

                                        }

                                        m_Logger.Log(string.Format("CKTCommItem : ID = {0}  data read with .... nError = {1} ", m_strID, nRet), 10);
                                    }
                                }
                                else
                                {
                                    nRet = 0;
                                }
                            }
                            else
                            {
                                bReadBlock = false;
                                if ((m_type == DataType.Int16IntelMDBReg) || (m_type == DataType.Int16IntelMDBSollIst) || InEEPROM())
                                {
                                    // Reads one word at a time into a temporary buffer. Codes -1
                                    // to -3 are cleared, and any other negative result adds up in
                                    // nRet.
                                    for (int l = 0; l < block.data.Length; l++)
                                    {
                                        ushort[] pusTmp = new ushort[1];
                                        nRet += CKTCommPInvoke.KTCommPIReadHRBlock((uint)(block.nStart + l), (uint)1, pusTmp);
                                        if (nRet == -1 | nRet == -2 | nRet == -3)
                                        {
                                            string source = (nRet == -1) ? " illegal function" : ((nRet == -2) ? "illegal data adddress" : "illegal data value");
                                            m_Logger.Log("CKTCommItem : ReadData item :" + m_strID + "error : " + source, 10);
                                            m_Logger.Log("CKTCommItem : ReadData item :" + m_strID + "error : " + source, 10);
                                            nRet = 0;

                                        }
                                        block.data[l] = pusTmp[0];
                                    }
                                }
                                else
                                {
                                    if (!InEEPROM())
                                    {
                                        // This -1 is then handled below like device code -1: it is
                                        // logged and 0 is returned without GetValue.
                                        nRet = -1;
                                    }
                                }

                            }
                        }
                        bRead = true;
                    }
                    else
                    {
                        m_registers.Sort();
                        // Coils from version 185, or at or above SPM_OFFSET, are read as one
                        // block. With offset 4000 only blocks starting at or below 69 are read.
                        if (m_version >= 185 || (m_registers[0] >= SPM_OFFSET))
                        {
                            if (SPM_OFFSET != 4000 || (SPM_OFFSET == 4000 && block.nStart <= 69))
                            {
                                nRet += CKTCommPInvoke.KTCommPIReadCoilBlock((uint)block.nStart, (uint)(block.data.Length), block.data);
                            }
                            else
                            {
                                nRet = 0;
                            }
                        }
                        else
                        {
                            m_Logger.Log("CKTCommItem : ReadData Coil:" + m_strID + " block length:" + block.data.Length + " block start:" + block.nStart, 10);
                            for (int l = 0; l < block.data.Length; l++)
                            {
                                // Older coil reads go one coil at a time over addresses up to 40
                                // and from 57 to 69. The result of each call is replaced by 0.
                                if (((l + block.nStart <= 40) || (l + block.nStart >= 57)) && (l + block.nStart <= 69))
                                {
                                    m_Logger.Log(string.Format("CKTCommItem : ReadData Coil:" + m_strID + " index: " + l ), 10);
                                    ushort[] pusTmp = new ushort[1];
                                    nRet = CKTCommPInvoke.KTCommPIReadCoilBlock((uint)(block.nStart+l), (uint)(1), pusTmp);
                                    nRet = 0;
                                    block.data[l] =  pusTmp[0];
                                }
                            }
                        }
                        bRead = true;

                    }
                }
                m_Logger.Log("CKTCommItem : ReadData nError = " + nRet.ToString(), 10);
                if (nRet == 0)
                {
                    if (bRead)
                    {
                        // The timestamp is set only when this pass did a read, so a fresh block
                        // keeps its first read time.
                        block.timeStamp = CPerformanceCounter.getAbsoluteMS();
                    }
                    if (bReadBlock)
                    {
                        int numOffset = 0;
                        for (int i = 0; i < m_registers.Count; i++)
                        {
                            m_Logger.Log("CKTCommItem : id: " + m_strID + " ReadData  data index: " + (m_registers[i] - block.nStart).ToString(), 10);
                            // Only registers inside this block's range are copied. A previous
                            // value is removed first because Dictionary.Add throws on an existing
                            // key.
                            if ((block.nStart <= (int)m_registers[i]) && (block.nEnd >= (int)m_registers[i]))
                            {
                                if (m_DataMap.ContainsKey(m_registers[i]))
                                {
                                    m_DataMap.Remove(m_registers[i]);
                                }
                                m_Logger.Log("CKTCommItem : id: " + m_strID + " ReadData  data index: " + (m_registers[i] - block.nStart).ToString(), 10);
                                m_DataMap.Add(m_registers[i], block.data[m_registers[i] - block.nStart]);
                                m_Logger.Log("CKTCommItem : id: " + m_strID + " ReadData    register: " + (m_registers[i]).ToString() + " data: " + block.data[m_registers[i] - block.nStart].ToString(), 10);

                            }
                            numOffset++;
                        }
                        // numOffset counts every register, not only the copied ones, so the loop
                        // over m_BlockMap ends after the first pass that reaches the copy step.
                        if (numOffset == m_registers.Count)
                        {
                            break;
                        }
                    }
                }
                else if (nRet == -1 | nRet == -2 | nRet == -3)
                {
                    string source = (nRet == -1) ? " illegal function" : ((nRet == -2) ? "illegal data adddress" : "illegal data value");
                    m_Logger.Log("CKTCommItem : ReadData item :" + m_strID + "error : " + source, 10);
                    m_Logger.Log("CKTCommItem : ReadData item :" + m_strID + " error : " + source, 10);
                    nRet = 0;
                    return nRet;
                }
                else
                {
                    return nRet;
                }
            }
            if ((nRet == 0) && !bBuffersOnly)
            {
                // GetValue decodes m_DataMap into m_strValue only after a successful read and when
                // the caller asked for more than the buffers.
                GetValue();
            }
            return nRet;
        }

        /// <summary>
        /// Same flow as ReadData(bool), but HR words in the EEPROM range are copied from the image
        /// aAbbild instead of being read from the device. Exceptions are shown in a message box,
        /// and the method then returns -1.
        /// </summary>
        public int ReadData(byte[] aAbbild)
        {
            try
            {
                int nRet = 0;
                bool bRead = false;
                bool bReadBlock = true;
                if (m_strID == "3403")
                {
                    m_Logger.Log(string.Format("CKTCommItem : ID = {0} ReadData : {1} ", m_strID, " entring"), 10);
                }
                foreach (KeyValuePair<uint, C55xxBlock> pairblock in m_BlockMap)
                {
                    C55xxBlock block = pairblock.Value;
                    bRead = false;
                    bReadBlock = true;

                    m_Logger.Log(string.Format("CKTCommItem : ReadData Time={0} - TimeStamp={1} = {2} ", CPerformanceCounter.getAbsoluteMS(), block.timeStamp, CPerformanceCounter.getAbsoluteMS() - block.timeStamp), 10);
                    if (m_strID == "3403")
                    {
                        m_Logger.Log(string.Format("CKTCommItem : ID = {0} ReadData : {1} ", m_strID, " before if (CPerforma...."), 10);
                    }
                    if ((CPerformanceCounter.getAbsoluteMS() - block.timeStamp) >= DECAY_TIME)
                    {
                        // A stale block always gets new arrays here, with 0xFFFF data and cleared
                        // modified flags, even when it already had data.
                        block.data = new ushort[block.nEnd - block.nStart + 1];
                        block.modified = new byte[block.nEnd - block.nStart + 1];

                        int i = 0;

                        foreach (ushort usOld in block.data)
                        {
                            block.data[i++] = 0xffff;
                        }

                        i = 0;

                        foreach (byte usOld in block.modified)
                        {
                            block.modified[i++] = 0;
                        }
                        if (m_strID == "3403")
                        {
                            m_Logger.Log(string.Format("CKTCommItem : ID = {0} ReadData : {1} ", m_strID, ""), 10);
                        }
                        if (m_MDBtype == MDBTYPE.HR)
                        {
                            m_registers.Sort();

                            if (InEEPROM())  // all reading reads continously the EEPROM data ohne individual register
                            {
                                // The image starts at SPM_OFFSET with two bytes per word. Example:
                                // a block from 4100 with 50 words copies 100 bytes from byte 200.
                                // The image must hold at least that many bytes.
                                Buffer.BlockCopy(aAbbild, (block.nStart - SPM_OFFSET) * 2, block.data, 0, block.data.Length * 2);
                            }

                            // HR blocks outside the EEPROM range keep their 0xFFFF fill but still
                            // count as read.
                            bRead = true;
                        }
                        else
                        {
                            m_registers.Sort();

                            // Coils from version 185 are read as one block. Older ones are read
                            // coil by coil, skipping addresses 41 to 56 and replacing each result
                            // with 0.
                            if (m_version >= 185)
                            {
                                if (SPM_OFFSET != 4000 || (SPM_OFFSET == 4000 && block.nStart <= 69))
                                {
                                    nRet += CKTCommPInvoke.KTCommPIReadCoilBlock((uint)block.nStart, (uint)(block.data.Length), block.data);
                                }
                                else
                                {
                                    nRet = 0;
                                }

                                if (nRet == -1 | nRet == -2 | nRet == -3)
                                {
                                    string source = (nRet == -1) ? " illegal function" : ((nRet == -2) ? "illegal data adddress" : "illegal data value");
                                    m_Logger.Log("CKTCommItem : ReadData item :" + m_strID + "error : " + source, 10);
                                    m_Logger.Log("CKTCommItem : ReadData item :" + m_strID + "error : " + source, 10);
                                    nRet = 0;

                                }
                            }
                            else
                            {
                                for (int l = 0; l < block.data.Length; l++)
                                {
                                    if ((l + block.nStart <= 40) || (l + block.nStart >= 57))
                                    {
                                        ushort[] pusTmp = new ushort[1];
                                        nRet = CKTCommPInvoke.KTCommPIReadCoilBlock((uint)(block.nStart + l), (uint)(1), pusTmp);
                                        nRet = 0;
                                        block.data[l] = pusTmp[0];
                                    }
                                }
                            }
                            bRead = true;

                        }
                    }
                    m_Logger.Log("CKTCommItem : ReadData nError = " + nRet.ToString(), 10);
                    if (nRet == 0)
                    {
                        if (bRead)
                        {
                            block.timeStamp = CPerformanceCounter.getAbsoluteMS();
                        }
                        if (bReadBlock)
                        {
                            int numOffset = 0;
                            for (int i = 0; i < m_registers.Count; i++)
                            {
                                m_Logger.Log("CKTCommItem : id: " + m_strID + " ReadData  data index: " + (m_registers[i] - block.nStart).ToString(), 10);
                                if ((block.nStart <= (int)m_registers[i]) && (block.nEnd >= (int)m_registers[i]))
                                {
                                    if (m_DataMap.ContainsKey(m_registers[i]))
                                    {
                                        m_DataMap.Remove(m_registers[i]);
                                    }
                                    m_Logger.Log("CKTCommItem : id: " + m_strID + " ReadData  data index: " + (m_registers[i] - block.nStart).ToString(), 10);
                                    m_DataMap.Add(m_registers[i], block.data[m_registers[i] - block.nStart]);
                                    m_Logger.Log("CKTCommItem : id: " + m_strID + " ReadData    register: " + (m_registers[i]).ToString() + " data: " + block.data[m_registers[i] - block.nStart].ToString(), 10);

                                }
                                numOffset++;
                            }
                            if (numOffset == m_registers.Count)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Any non-zero coil result ends the method before GetValue.
                        return nRet;
                    }
                }
                if (nRet == 0)
                {
                    if (m_strID == "3040")
                    {
                        m_Logger.Log(string.Format("CKTCommItem : ID = {0} ReadData : {1} ", m_strID, " before GetValue().."), 10);
                    }
                    GetValue();
                }
                return nRet;
            }
            catch (Exception err)
            {
                showMessage(err.Message);
            }
            return -1;
        }

        /// <summary>
        /// Sends the item's blocks to the device when they are stale or bInforce is set. Returns 1
        /// for success or the first failing result. Device codes -1 to -3 are logged and treated as
        /// success.
        /// </summary>
        public int WriteData(bool bInforce = false)
        {
            // Stays 1 when the item has no block, and each pass resets it. A fresh block without
            // bInforce is skipped but still counted as written with result 1.
            int nRet = 1;

            foreach (KeyValuePair<uint, C55xxBlock> pairblock in m_BlockMap)
            {
                C55xxBlock block = pairblock.Value;
                nRet = 1;
                if (((CPerformanceCounter.getAbsoluteMS() - block.timeStamp) >= DECAY_TIME) | bInforce)
                {
                    m_Logger.Log("CKTCommItem : WriteData item :" + m_strID + "  data : " + m_strValue, 10);
                    m_Logger.Log("CKTCommItem : WriteData 1", 10);
                    m_Logger.Log("CKTCommItem : WriteData 1", 10);
                    if (m_MDBtype == MDBTYPE.HR)
                    {
                        m_Logger.Log("CKTCommItem : WriteData HR 1 bInforce=" + bInforce.ToString(), 10);
                        m_Logger.Log("CKTCommItem : WriteData HR 1 bInforce=" + bInforce.ToString(), 10);
                        if (m_version >= 185 && m_type != DataType.Int16IntelMDBReg)
                        {
                            // With offset 4000 only blocks starting at or below 4000 +
                            // MAX_EEPROM/2 are written. Others are skipped as success.
                            if (SPM_OFFSET != 4000 || (SPM_OFFSET == 4000 && block.nStart <= SPM_OFFSET + MAX_EEPROM/2))
                            {
                                int nComSkip = 0;

                                // boot data set 5578_1_02-03 > do not write outputs because they destrov fans
                                uint blStart = (uint)block.nStart;
                                int blDataLenght = block.data.Length;
                                // A block starting at 4000 is cut to MAX_EEPROM/2 words. For
                                // example 1400 words with MAX_EEPROM 2800.
                                if ((blStart == 4000) && (blDataLenght > (MAX_EEPROM/2)))
                                {
                                    blDataLenght = (MAX_EEPROM / 2);
                                }

                                // Online items with a numeric ID outside 2000 to 2086 write only
                                // their own registers one at a time, and the first failure is
                                // kept. The rest write the whole block.
                                if (Int32.TryParse(m_strID, out nComSkip)
                                    && (nComSkip < 2000 || nComSkip > 2086)
                                    && m_bOnline)
                                {
                                    // 1) = individual
                                    foreach(var rspb in m_registers)
                                    {
                                        ushort[] writeData = new ushort[1];
                                        // The register minus the block start is the word index.
                                        // Example: register 4105 in a block from 4100 sends word
                                        // 5.
                                        int dataStart = (int)(rspb - block.nStart);
                                        writeData[0] = block.data[dataStart];
                                        int nRegisterRet = CKTCommPInvoke.KTCommPIWriteHRBlock(
                                            rspb,
                                            1,
                                            writeData);
                                        if (nRet == 1)
                                            nRet = nRegisterRet;
                                    }
                                }
                                else
                                {
                                    // 2) block
                                    nRet = CKTCommPInvoke.KTCommPIWriteHRBlock(
                                        blStart,
                                        (uint)blDataLenght,
                                        block.data);
                                }
 
                                // The three device codes are logged and turned into 1, so they do
                                // not stop the write or mark an error.
                                if (nRet == -1 | nRet == -2 | nRet == -3)
                                {
                                    m_Logger.Log("CKTCommItem : WriteData HR block.nStart:"+ blStart.ToString()+ " length: "+ blDataLenght.ToString() +" nError: "+nRet.ToString(), 10);
                                    string source = (nRet == -1) ? " illegal function" : ((nRet == -2) ? "illegal data adddress" : "illegal data value");
                                    m_Logger.Log("CKTCommItem : WriteData item :" + m_strID + "  error : " + source, 10);
                                    m_Logger.Log("CKTCommItem : WriteData item :" + m_strID + "  error : " + source, 10);
                                    nRet = 1;

                                }
                            }
                            else
                            {
                                // A block past the write limit is skipped without an error.
                                nRet = 1;
                            }
                        }
                        else if (InEEPROM() | m_type == DataType.Int16IntelMDBReg | m_type == DataType.Int16IntelMDBSollIst)
                        {
                            // Older firmware and Modbus-register items write each register alone;
                            // the first failure ends the loop.
                            for (int i = 0; i < m_registers.Count; i++)
                            {
                                // Each register is sent alone. Codes -1 to -3 become 1 and the
                                // loop continues, and any other non-1 result ends it.
                                ushort[] writeData = new ushort[1];
                                int nstart = (int)(m_registers[i] - block.nStart);
                                writeData[0] = block.data[nstart];
                                nRet = CKTCommPInvoke.KTCommPIWriteHRBlock(
                                    m_registers[i],
                                    (uint)1,
                                    writeData);
                                if (nRet == -1 | nRet == -2 | nRet == -3)
                                {
                                    string source = (nRet == -1) ? " illegal function" : ((nRet == -2) ? "illegal data adddress" : "illegal data value");
                                    m_Logger.Log("CKTCommItem : WriteData item :" + m_strID + "  error : " + source, 10);
                                    m_Logger.Log("CKTCommItem : WriteData item :" + m_strID + "  error : " + source, 10);
                                    nRet = 1;

                                }
                                else if (nRet != 1)
                                {
                                    m_Logger.Log("CKTCommItem : WriteData item :" + m_strID + "error : " + nRet.ToString(), 10);
                                    m_Logger.Log("CKTCommItem : WriteData item :" + m_strID + "error : " + nRet.ToString(), 10);
                                    break;
                                }
                            }
                        }
                        m_Logger.Log("CKTCommItem : WriteData HR 2", 10);
                        m_Logger.Log("CKTCommItem : WriteData HR 2", 10);
                    }
                    else
                    {
                        m_Logger.Log("CKTCommItem : WriteData Coil 1", 10);
                        // Coils are written only when offset is not 4000 or the block starts at or
                        // below 69, and only the item's first coil is sent.
                        if (SPM_OFFSET != 4000 || (SPM_OFFSET == 4000 && block.nStart <= 69))
                        {
                            ushort[] writeData = new ushort[1];
                            int nstart = (int)(m_registers[0] - block.nStart);
                            writeData[0] = block.data[nstart];
                            nRet = CKTCommPInvoke.KTCommPIWriteCoilBlock(
                                m_registers[0],
                                (uint)1,
                                writeData);
                            m_Logger.Log("CKTCommItem : WriteData Coil 1", 10);
                            if (nRet == -1 | nRet == -2 | nRet == -3)
                            {
                                string source = (nRet == -1) ? " illegal function" : ((nRet == -2) ? "illegal data adddress" : "illegal data value");
                                m_Logger.Log("CKTCommItem : WriteData item :" + m_strID + "  error : " + source, 10);
                                m_Logger.Log("CKTCommItem : WriteData item :" + m_strID + "  error : " + source, 10);
                                nRet = 1;

                            }
                            else if (nRet != 1)
                            {
                                m_Logger.Log("CKTCommItem : WriteData item :" + m_strID + "  error : " + nRet.ToString(), 10);
                            }
                        }
                        else
                        {
                            nRet = 1;
                        }
                    }
                }

                m_Logger.Log("CKTCommItem : WriteData nError = " + nRet.ToString(), 10);
                m_Logger.Log("CKTCommItem : WriteData nError = " + nRet.ToString(), 10);
                m_bWritten = true;
                // The last result is stored even when the block was skipped, so m_nWriteError
                // reflects only the final pass.
                m_nWriteError = nRet;

                if ( nRet != 1)
                {
                    m_Logger.Log("CKTCommItem : WriteData nError = " + nRet.ToString()+ "at item:"+m_strID, 10);
                    m_Logger.Log("CKTCommItem : WriteData nError = " + nRet.ToString()+ "at item:"+m_strID, 10);
                    // The first failing block ends the method. Later blocks are neither written
                    // nor stamped.
                    return nRet;
                }
                else if (m_MDBtype == MDBTYPE.HR)
                {
                    if (m_version >= 185 && m_type != DataType.Int16IntelMDBReg)
                    {
                        // After a successful block write the block counts as fresh. A ReadData
                        // within DECAY_TIME then keeps the written data instead of reading it
                        // back.
                        block.timeStamp = CPerformanceCounter.getAbsoluteMS();
                    }
                    else
                    {
                        // Other successful writes stamp the item instead of the block, so the
                        // block stays eligible for the next read.
                        this.timeStamp = CPerformanceCounter.getAbsoluteMS();
                    }
                }
                else
                {
                    this.timeStamp = CPerformanceCounter.getAbsoluteMS();
                }
            }
            return nRet;
        }

        /// <summary>
        /// Decodes m_DataMap into m_strValue with the older byte-per-register rules below version
        /// 121, or the newer packed rules otherwise. Call it after ReadData has filled the map.
        /// </summary>
        public void GetValue()
        {
            if (m_version < 121)
            {
                GetValue_Internal_Old();
                return;
            }
            GetValue_Internal();
        }

        /// <summary>
        /// Parses type and subtype again, recomputes m_bLowByte and decodes by type. m_bValueOK
        /// starts true and some cases only clear it when a word is missing.
        /// </summary>
        void GetValue_Internal()
        {
            string strType = m_DBData.strType.Trim();
            string strSubType = m_DBData.strSubType.Trim();
            int nPos = m_DBData.nPos;
            int numShift = nPos % SPM_FACTOR;
            int numOffset = 1;
            m_bLowByte = (numShift == 0 || nPos == 0);
            m_Logger.Log("GetValue : item : " + m_strID, 10);
            string sub_1 = "";
            string not_used = "";
            int numSecondpos = strSubType.IndexOf(',');

            if (numSecondpos != -1)
            {
                sub_1 = strSubType.Substring(0, numSecondpos).Trim();
                not_used = strSubType.Substring(numSecondpos + 1).Trim();
                strSubType = sub_1;
            }
            int nSub;
            if (string.IsNullOrEmpty(strSubType))
            {
                nSub = 0;
            }
            else
            {
                int.TryParse(strSubType, out nSub);
            }
            // An unparseable type gives 0, which matches no case label unless the enum maps it.
            // m_strValue then keeps its old text.
            int.TryParse(strType, out int nType);
            m_bValueOK = true;
            switch (nType)
            {
                case (int)DataType.Byte:
                case (int)DataType.ByteNoOffset:
                    {
                        ushort pusVal;
                        if (m_DataMap.TryGetValue(m_registers[0], out pusVal))
                        {
                            m_Logger.Log("GetValue : item : " + m_strID + " Value=" + string.Format("{0:X4}", pusVal), 10);
                            // Example: word 0x1234 read from a high-byte start gives 0x12 = 18,
                            // and from a low start 0x34 = 52.
                            m_strValue = ((pusVal >> (m_bLowByte ? 0 : 8)) & 255).ToString();
                            m_bValueOK = true;
                        }
                        else
                        {
                            m_bValueOK = false;
                        }
                        break;
                    }


                case (int)DataType.Int16Intel:
                case (int)DataType.Int16IntelElement:
                    {
                        numOffset = this.m_registers.Count;
                        m_bValueOK = true;
                        byte[] pValues = new byte[numOffset * 2];
                        int length = 0;
                        for (int i = 0; i < numOffset; i++)
                        {
                            ushort usTmp;
                            if (m_DataMap.TryGetValue(m_registers[i], out usTmp))
                            {
                                // BitConverter writes each word low byte first, in the machine's
                                // byte order, building one byte stream over the registers.
                                Array.Copy(BitConverter.GetBytes(usTmp), 0, pValues, length, 2);
                                length += 2;
                            }
                            else
                            {
                                m_bValueOK = false;
                                break;
                            }
                        }
                        // The two value bytes are moved down by one for a high-byte start.
                        Array.Copy(pValues, (m_bLowByte ? 0 : 1), pValues, 0, 2);
                        m_Logger.Log("GetValue : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + pValues.Length.ToString() + " registers count=" + numOffset.ToString()+"  "+ m_bLowByte.ToString(), 10);
                        m_strValue = BitConverter.ToUInt16(pValues, 0).ToString();
                        break;
                    }


                case (int)DataType.ErrMsgCodeFrom2Reg:
                    {
                        int nDir = 0;
                        m_Logger.Log("GetValue : item : " + m_strID + " dir und fsr", 10);
                        this.m_registers.Sort();
                        ushort usValue;
                        ushort usFsr;
                        // Both words are needed. If one is missing, m_strValue keeps its old text
                        // and m_bValueOK stays true.
                        if (m_DataMap.TryGetValue(m_registers[0], out usValue) && m_DataMap.TryGetValue(m_registers[1], out usFsr))
                        {
                            nDir = usValue & (1 << nSub);
                            int nFsr = usFsr & (1 << nSub);
                            m_Logger.Log("GetValue : item : " + m_strID + " dir und fsr =" + string.Format("{0:X4}  {1:X4} ", usValue, usFsr), 10);
                            // A clear bit nSub in the second word gives 2 whatever the first word
                            // holds. Otherwise the first word's bit gives 1 or 0, matching what
                            // SetValue_Internal writes for 0, 1 and other values.
                            if (nFsr == 0)
                            {
                                m_strValue = (2).ToString();
                            }
                            else if (nDir != 0)
                            {
                                m_strValue = (1).ToString();
                            }
                            else
                            {
                                m_strValue = (0).ToString();
                            }
                            m_bValueOK = true;
                        }
                        break;
                    }


                case (int)DataType.Int16IntelMDBReg:
                    {
                        ushort pusValue;

                        if (!m_DataMap.TryGetValue(m_registers[0], out pusValue)) { break; }

                        // Reads the word as signed. Example: 0xFFFE gives -2.
                        short usValue = (short)(pusValue);

                        m_strValue = usValue.ToString();
                        m_bValueOK = true;
                        break;
                    }


                case (int)DataType.Int16IntelMDBSollIst:
                    {
                        ushort pusValue;

                        if (!m_DataMap.TryGetValue(m_registers[0], out pusValue)) { break; }

                        short usValue = (short)(pusValue);
                        m_strValue = usValue.ToString();
                        m_bValueOK = true;
                        break;
                    }


                case (int)DataType.ByteTemp:
                    {
                        ushort usValue;
                        if (m_DataMap.TryGetValue(m_registers[0], out usValue))
                        {
                            m_Logger.Log("GetValue : item : " + m_strID + " Value=" + string.Format("{0:X4}", usValue), 10);
                            int nTemp = (usValue >> (m_bLowByte ? 0 : 8)) & 255;
                            // Bytes 0 to 0xEA lose 30 and larger bytes lose 285. Example: 50 gives
                            // 20, and 240 gives -45. SetValue applies the inverse.
                            nTemp = ((0 <= nTemp) && (nTemp <= 0xea)) ? (nTemp - 30) : (nTemp - 285);
                            m_strValue = nTemp.ToString();
                            m_bValueOK = true;
                        }
                        else
                        {
                            m_bValueOK = false;
                        }
                        break;
                    }


                case (int)DataType.ByteRoomRef:
                    {
                        ushort usValue;
                        if (m_DataMap.TryGetValue(m_registers[0], out usValue))
                        {

                            m_Logger.Log("GetValue : item : " + m_strID + " Value=" + string.Format("{0:X4}", usValue), 10);
                            // Half the byte as a double, formatted with the current culture.
                            // Example: 45 gives 22.5 with that culture's decimal separator.
                            m_strValue = ((((usValue >> (m_bLowByte ? 0 : 8)) & 255)) / 2.000).ToString();
                            m_bValueOK = true;
                        }
                        else
                        {
                            m_bValueOK = false;
                        }
                        break;
                    }


                case (int)DataType.DayOfYear:
                    {
                        numOffset = this.m_registers.Count;
                        m_bValueOK = true;
                        byte[] pValues = new byte[numOffset * 2];
                        int length = 0;
                        for (int i = 0; i < numOffset; i++)
                        {
                            ushort usTmp;
                            if (m_DataMap.TryGetValue(m_registers[i], out usTmp))
                            {
                                Array.Copy(BitConverter.GetBytes(usTmp), 0, pValues, length, 2);
                                length += 2;
                            }
                            else
                            {
                                m_bValueOK = false;
                                break;
                            }
                        }
                        Array.Copy(pValues, (m_bLowByte ? 0 : 1), pValues, 0, 2);
                        ushort usValue = BitConverter.ToUInt16(pValues, 0);
                        string val = "";
                        // After alignment the high byte is the month and the low byte the day.
                        // Example: 0x0314 gives month 3, day 20, which is day 79 in a non-leap
                        // current year.
                        SetDayOfYear((usValue >> 8) & 255, usValue & 255, ref val);
                        m_strValue = val;
                        break;
                    }


                case (int)DataType.Text:
                    {
                        numOffset = this.m_registers.Count;
                        m_bValueOK = true;
                        byte[] pValues = new byte[numOffset * 2];
                        int length = 0;
                        for (int i = 0; i < numOffset; i++)
                        {
                            ushort usTmp;
                            if (m_DataMap.TryGetValue(m_registers[i], out usTmp))
                            {
                                Array.Copy(BitConverter.GetBytes(usTmp), 0, pValues, length, 2);
                                length += 2;
                            }
                            else
                            {
                                m_bValueOK = false;
                                break;
                            }
                        }
                        // Moves the nSub text bytes to the front, skipping the unused low byte for
                        // a high-byte start.
                        Array.Copy(pValues, (m_bLowByte ? 0 : 1), pValues, 0, nSub);
                        m_Logger.Log("GetValue : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + pValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        // A text made only of 0xFF bytes, such as an unread block, is cleared and
                        // decodes as an empty string.
                        if (pValues.Where(el => el == 255).ToArray().Length == numOffset*2 )
                        {
                            m_Logger.Log("Item : "+m_strID+" consists of 0xff bytes", 10);
                            Array.Clear(pValues, 0, pValues.Length);
                        }
                        // The text ends at the first zero byte. Without one, nEnd is set past
                        // nSub, so the length is nSub. Example: "HELLO" followed by zeros gives 5
                        // bytes. Encoding.ASCII turns bytes above 127 into '?'.
                        int nEnd = Array.IndexOf(pValues, (byte)0);
                        if (nEnd < 0)
                        {
                            nEnd = nSub + 1;
                        }
                        m_strValue = Encoding.ASCII.GetString(pValues, 0, ((nEnd <= nSub) ? nEnd : nSub)).Trim();
                        break;
                    }


                case (int)DataType.ByteArray:
                    {
                        numOffset = this.m_registers.Count;
                        byte[] pValues = new byte[numOffset * 2];
                        int length = 0;
                        for (int i = 0; i < numOffset; i++)
                        {
                            ushort usTmp;
                            if (m_DataMap.TryGetValue(m_registers[i], out usTmp))
                            {
                                Array.Copy(BitConverter.GetBytes(usTmp), 0, pValues, length, 2);
                                length += 2;
                            }
                            else
                            {
                                m_bValueOK = false;
                                break;
                            }
                        }
                        m_Logger.Log("GetValue : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + pValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        Array.Copy(pValues, (m_bLowByte ? 0 : 1), pValues, 0, nSub);
                        StringBuilder builder = new StringBuilder(nSub * 2);
                        for (int i = 0; i < nSub; i++)
                        {
                            // Two upper-case hex digits per byte. Example: bytes 0A and 1B give
                            // "0A1B".
                            builder.Append(string.Format("{0:X2}", pValues[i]));
                        }
                        m_strValue = builder.ToString();
                        m_Logger.Log("GetValue : item : " + m_strID + " Value=" + m_strValue, 10);
                        break;
                    }


                case (int)DataType.CoilByte:
                    {
                        ushort usValue;
                        if (!m_DataMap.TryGetValue(m_registers[0], out usValue)) { break; }

                        m_Logger.Log("GetValue : item : " + m_strID + " Value=" + string.Format("{0:X4}", usValue), 10);
                        m_strValue = usValue.ToString();
                        m_bValueOK = true;
                        break;
                    }


                case (int)DataType.BitsInByte:
                    {
                        byte bValue;
                        if (!m_DataMap.TryGetValue(m_registers[0], out ushort usValue))
                            break;
                        m_Logger.Log("GetValue : item : " + m_strID + " Value=" + string.Format("{0:X4}", usValue), 10);
                        if (nSub > 7)
                        {
                            // Above 7 the bit is tested in the whole word. Example: word 0x0400
                            // with nSub 10 gives 1.
                            bValue = (byte)(((usValue & (1 << nSub)) != 0) ? 1 : 0);
                        }
                        else
                        {
                            bValue = (byte)(usValue >> (m_bLowByte ? 0 : 8) & 255);
                            bValue = (byte)(((bValue & (1 << nSub)) != 0) ? 1 : 0);
                        }
                        m_strValue = bValue.ToString();
                        m_bValueOK = true;
                        break;
                    }


                case (int)DataType.ByteWMZ1ModeOrTariff:
                    {
                        ushort usValue;
                        if (!m_DataMap.TryGetValue(m_registers[0], out usValue))
                        {
                            m_bValueOK = false;
                            break;
                        }

                        m_Logger.Log("GetValue : item : " + m_strID + " Value=" + string.Format("{0:X4}", usValue), 10);

                        usValue = (ushort)((usValue >> (m_bLowByte ? 0 : 8)) & 255);
                        // Subtype 1 gives the low 7 bits of the byte and subtype 2 only bit 7, as
                        // 0 or 128. Example: byte 0x85 gives 5 or 128.
                        if (nSub == 1)
                        {
                            usValue = (ushort)(usValue & 127);
                        }
                        else if (nSub == 2)
                        {
                            usValue = (ushort)(usValue & 128);
                        }

                        m_strValue = usValue.ToString();
                        m_bValueOK = true;
                        break;
                    }


                case (int)DataType.Int16IntelMDBRegArray:
                    {

                        numOffset = this.m_registers.Count;
                        StringBuilder oStrBldr = new StringBuilder(nSub * 2);
                        int length = 0;
                        for (int i = 0; i < numOffset; i++)
                        {

                            ushort usTmp;
                            if (m_DataMap.TryGetValue(m_registers[i], out usTmp))
                            {
                                // Each register gives four digits, decimal for item "200" and
                                // lower-case hex for all others. Example: 0x00FF gives "0255" or
                                // "00ff".
                                if (m_strID == "200")
                                {
                                    oStrBldr.Append(string.Format("{0:d4}", usTmp));
                                }
                                else
                                {
                                    oStrBldr.Append(string.Format("{0:x4}", usTmp));
                                }
                            }
                            else
                            {
                                m_bValueOK = false;
                                break;
                            }
                        }
                        m_strValue = oStrBldr.ToString();
                        m_Logger.Log("GetValue : item : " + m_strID + " Value=" + m_strValue, 10);
                        break;
                    }
            }
        }

        /// <summary>
        /// Decodes the older layout, in which most multi-byte values keep one byte in the low half
        /// of each register. m_strID must be numeric, because int.Parse runs on it before the
        /// switch.
        /// </summary>
        void GetValue_Internal_Old()
        {
            string strType = m_DBData.strType.Trim();
            string strSubType = m_DBData.strSubType.Trim();
            int nPos = m_DBData.nPos;
            int numShift = nPos % SPM_FACTOR;
            int numOffset = 1;
            m_bLowByte = (numShift == 0 || nPos == 0);
            m_Logger.Log("GetValue : item : " + m_strID, 10);
            m_Logger.Log("GetValue_Internal_Old : item : " + m_strID + "  entering", 10);
            string sub_1 = "";
            string not_used = "";
            int numSecondpos = strSubType.IndexOf(",");

            if (numSecondpos != -1)
            {
                sub_1 = strSubType.Substring(0, numSecondpos).Trim();
                not_used = strSubType.Substring(numSecondpos + 1).Trim();
                strSubType = sub_1;
            }
            int nSub;
            if (strSubType == string.Empty)
            {
                nSub = 0;
            }
            else
            {
                nSub = int.Parse(strSubType);
            }
            int nStart = int.Parse(m_strID);
            m_bValueOK = true;
            switch (int.Parse(strType.Trim()))
            {
                case (int)DataType.Byte:
                case (int)DataType.ByteNoOffset:
                    {
                        ushort pusVal;
                        if (m_DataMap.TryGetValue(m_registers[0], out pusVal))
                        {
                            m_Logger.Log("GetValue : item : " + m_strID + " Value=" + string.Format("{0:X4}", pusVal), 10);
                            m_strValue = ((pusVal >> (m_bLowByte ? 0 : 8)) & 255).ToString();
                            m_bValueOK = true;
                        }
                        else
                        {
                            m_bValueOK = false;
                        }
                        break;
                    }

                case (int)DataType.Int16Intel:
                case (int)DataType.Int16IntelElement:
                    {
                        numOffset = this.m_registers.Count;
                        m_bValueOK = true;
                        // One byte per register. Example: words 0x0034 and 0x0012 give bytes 34
                        // 12, which decodes as 0x1234 = 4660.
                        byte[] pValues = new byte[numOffset];
                        int length = 0;
                        for (int i = 0; i < numOffset; i++)
                        {
                            ushort usTmp;
                            if (m_DataMap.TryGetValue(m_registers[i], out usTmp))
                            {
                                Array.Copy(BitConverter.GetBytes(usTmp), 0, pValues, length, 1);
                                length++;
                            }
                            else
                            {
                                m_bValueOK = false;
                                break;
                            }
                        }
                        m_Logger.Log("GetValue : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + pValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        m_strValue = BitConverter.ToUInt16(pValues, 0).ToString();
                        break;
                    }
                case (int)DataType.ErrMsgCodeFrom2Reg:
                    {
                        int nDir = 0;
                        m_Logger.Log("GetValue : item : " + m_strID + " dir und fsr", 10);
                        this.m_registers.Sort();
                        // After sorting, the registers are main, main+1, second and second+1. Bits
                        // 0 to 7 use entries 0 and 2. Higher bits use entries 1 and 3 with bit
                        // nSub%8.
                        if (nSub <= 7)
                        {
                            ushort usDir;
                            ushort usFsr;
                            // The single & runs both lookups even when the first one fails.
                            if ((m_DataMap.TryGetValue(m_registers[0], out usDir) & m_DataMap.TryGetValue(m_registers[2], out usFsr)))
                            {
                                nDir = (usDir & 1 << nSub);
                                int nFsr = usFsr & 1 << nSub;
                                m_Logger.Log("GetValue : item : " + m_strID + " dir und fsr =" + string.Format("{0:X4}  {1:X4} ", usDir, usFsr), 10);
                                if (nFsr == 0)
                                {
                                    m_strValue = (2).ToString();
                                }
                                else if (nDir != 0)
                                {
                                    m_strValue = (1).ToString();
                                }
                                else
                                {
                                    m_strValue = (0).ToString();
                                }
                                m_bValueOK = true;
                            }
                        }
                        else
                        {
                            ushort usValue;
                            ushort usFsr;
                            if ((m_DataMap.TryGetValue(m_registers[1], out usValue) && m_DataMap.TryGetValue(m_registers[3], out usFsr)))
                            {
                                nDir = usValue & 1 << (nSub % 8);
                                int nFsr = usFsr & 1 << (nSub % 8);
                                m_Logger.Log("GetValue : item : " + m_strID + " dir und fsr =" + string.Format("{0:X4}  {1:X4} ", usValue, usFsr), 10);
                                if (nFsr == 0)
                                {
                                    m_strValue = (2).ToString();
                                }
                                else if (nDir != 0)
                                {
                                    m_strValue = (1).ToString();
                                }
                                else
                                {
                                    m_strValue = (0).ToString();
                                }
                                m_bValueOK = true;
                            }
                        }
                        break;
                    }

                case (int)DataType.Int16IntelMDBReg:
                    {
                        ushort pusValue;
                        if (m_DataMap.TryGetValue(m_registers[0], out pusValue))
                        {
                            short sValue = (short)pusValue;
                            m_strValue = sValue.ToString();
                            m_bValueOK = true;
                        }
                        break;
                    }

                case (int)DataType.Int16IntelMDBSollIst:
                    {
                        numOffset = this.m_registers.Count;
                        m_bValueOK = true;
                        // Like Int16Intel in this layout, but the two low bytes are read as a
                        // signed value.
                        byte[] pValues = new byte[numOffset];
                        int length = 0;
                        for (int i = 0; i < numOffset; i++)
                        {
                            ushort pValue;
                            if (m_DataMap.TryGetValue(m_registers[i], out pValue))
                            {
                                Array.Copy(BitConverter.GetBytes(pValue), 0, pValues, length, 1);
                                length++;
                            }
                            else
                            {
                                m_bValueOK = false;
                                break;
                            }
                        }
                        m_Logger.Log("GetValue : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + pValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        m_strValue = BitConverter.ToInt16(pValues, 0).ToString();
                        break;
                    }

                case (int)DataType.ByteTemp:
                    {
                        ushort pusVal;
                        if (m_DataMap.TryGetValue(m_registers[0], out pusVal))
                        {
                            m_Logger.Log("GetValue : item : " + m_strID + " Value=" + string.Format("{0:X4}", pusVal), 10);
                            int nTemp = (pusVal >> (m_bLowByte ? 0 : 8)) & 255;
                            nTemp = ((0 <= nTemp) && (nTemp <= 0xea)) ? (nTemp - 30) : (nTemp - 285);
                            m_strValue = nTemp.ToString();
                            m_bValueOK = true;
                        }
                        else
                        {
                            m_bValueOK = false;
                        }
                        break;
                    }

                case (int)DataType.ByteRoomRef:
                    {
                        ushort pusVal;
                        if (m_DataMap.TryGetValue(m_registers[0], out pusVal))
                        {
                            m_Logger.Log("GetValue : item : " + m_strID + " Value=" + string.Format("{0:X4}", pusVal), 10);
                            m_strValue = ((((pusVal >> (m_bLowByte ? 0 : 8)) & 255)) / 2.000).ToString();
                            m_bValueOK = true;
                        }
                        else
                        {
                            m_bValueOK = false;
                        }
                        break;
                    }

                case (int)DataType.DayOfYear:
                    {
                        numOffset = this.m_registers.Count;
                        m_bValueOK = true;
                        byte[] pValues = new byte[numOffset * 2];
                        int length = 0;
                        for (int i = 0; i < numOffset; i++)
                        {
                            ushort usTmp;
                            if (m_DataMap.TryGetValue(m_registers[i], out usTmp))
                            {
                                Array.Copy(BitConverter.GetBytes(usTmp), 0, pValues, length, 2);
                                length += 2;
                            }
                            else
                            {
                                m_bValueOK = false;
                                break;
                            }
                        }
                        // In this layout each register's low byte is copied in as one byte. The
                        // low-byte start makes this copy a no-op.
                        Array.Copy(pValues, (m_bLowByte ? 0 : 1), pValues, 0, nSub);
                        ushort usValue = BitConverter.ToUInt16(pValues, 0);
                        string val = "";
                        SetDayOfYear((usValue >> 8) & 255, usValue & 255, ref val);
                        m_strValue = val;
                        break;
                    }

                case (int)DataType.Text:
                    {
                        numOffset = this.m_registers.Count;
                        m_bValueOK = true;
                        byte[] pValues = new byte[numOffset];
                        int length = 0;
                        for (int i = 0; i < numOffset; i++)
                        {
                            ushort usTmp;
                            if (m_DataMap.TryGetValue(m_registers[i], out usTmp))
                            {
                                Array.Copy(BitConverter.GetBytes(usTmp), 0, pValues, length, 1);
                                length++;
                            }
                            else
                            {
                                m_bValueOK = false;
                                break;
                            }
                        }
                        m_Logger.Log("GetValue : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + pValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        // One character per register low byte, cut to nSub bytes and trimmed. More
                        // than 127 in a byte becomes '?'.
                        m_strValue = Encoding.ASCII.GetString(pValues, 0, nSub).Trim();
                        break;
                    }

                case (int)DataType.ByteArray:
                    {
                        nSub = int.Parse(strSubType);
                        numOffset = this.m_registers.Count;
                        byte[] pValues = new byte[numOffset];
                        int length = 0;
                        for (int i = 0; i < numOffset; i++)
                        {
                            ushort usTmp;
                            if (m_DataMap.TryGetValue(m_registers[i], out usTmp))
                            {
                                Array.Copy(BitConverter.GetBytes(usTmp), 0, pValues, length, 1);
                                length++;
                            }
                            else
                            {
                                m_bValueOK = false;
                                break;
                            }
                        }
                        m_Logger.Log("GetValue : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + pValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        Array.Copy(pValues, (m_bLowByte ? 0 : 1), pValues, 0, nSub);
                        StringBuilder builder = new StringBuilder(nSub * 2);
                        for (int i = 0; i < nSub; i++)
                        {
                            builder.Append(string.Format("{0:X2}", pValues[i]));
                        }
                        m_strValue = builder.ToString();
                        m_Logger.Log("GetValue : item : " + m_strID + " Value=" + m_strValue, 10);
                        break;
                    }

                case (int)DataType.CoilByte:
                    {
                        ushort usTmp;
                        if (m_DataMap.TryGetValue(m_registers[0], out usTmp))
                        {
                            m_Logger.Log("GetValue : item : " + m_strID + " Value=" + string.Format("{0:X4}", usTmp), 10);
                            m_strValue = usTmp.ToString();
                            m_bValueOK = true;
                        }
                        break;
                    }

                case (int)DataType.BitsInByte:
                    {
                        // The item has one register here. The bit is read from the low byte of
                        // that register, and above 7 as bit nSub%8.
                        int numMax = this.m_registers.Count;
                        for (int i = 0; i < numMax; i++)
                        {
                            ushort usTmp;
                            if (m_DataMap.TryGetValue(m_registers[i], out usTmp))
                            {
                                byte bValue;
                                m_Logger.Log("GetValue : item : " + m_strID + " Value=" + string.Format("{0:X4}", usTmp), 10);
                                if (nSub > 7)
                                {
                                    bValue = (byte)((((byte)usTmp) & (1 << (nSub % 8))) != 0 ? 1 : 0);
                                }
                                else
                                {
                                    bValue = (byte)(usTmp);
                                    bValue = (byte)(((bValue & (1 << nSub)) != 0) ? 1 : 0);
                                }
                                m_strValue = bValue.ToString();
                                m_bValueOK = true;
                            }
                        }
                        break;
                    }

                case (int)DataType.ByteWMZ1ModeOrTariff:
                    {
                        ushort usTmp;
                        if (m_DataMap.TryGetValue(m_registers[0], out usTmp))
                        {
                            m_Logger.Log("GetValue : item : " + m_strID + " Value=" + string.Format("{0:X4}", usTmp), 10);
                            usTmp = (ushort)((usTmp >> (m_bLowByte ? 0 : 8)) & 255);
                            if (nSub == 1)
                            {
                                usTmp = (ushort)(usTmp & 127);
                            }
                            else if (nSub == 2)
                            {
                                usTmp = (ushort)(usTmp & 128);
                            }
                            m_strValue = usTmp.ToString();
                            m_bValueOK = true;
                        }
                        else
                        {
                            m_bValueOK = false;
                        }
                        break;
                    }
            }
            m_Logger.Log("GetValue_Internal_old : item : " + m_strID + "  entering", 10);
        }

        /// <summary>
        /// Encodes m_strValue into m_DataMap for the item's registers, with the older rules below
        /// version 121. AddDataToBlocks calls it before merging.
        /// </summary>
        public void SetValue()
        {
            if (m_version < 121)
            {
                SetValue_Internal_Old();
                return;
            }
            SetValue_Internal();
        }

        /// <summary>
        /// Parses the entry again and rebuilds m_DataMap from m_strValue. The type must be numeric,
        /// because int.Parse throws otherwise. Values that fail Convert are logged and treated as 0
        /// in the cases wrapped in try.
        /// </summary>
        void SetValue_Internal()
        {
            int nSub;
            int nVal = 0;
            string type = ((m_DBData.strType).Trim());
            string strSubType = ((m_DBData.strSubType).Trim());
            m_Logger.Log("SetValue_Internal strType :" + type + " strSubType:" + strSubType, 10);
            int nPos = m_DBData.nPos;
            int numShift = nPos % SPM_FACTOR;
            int numOffset = 1;
            m_bLowByte = (numShift == 0 || nPos == 0);
            string sub_1 = "";
            string not_used = "";
            int numSecondpos = strSubType.IndexOf(",");

            if (numSecondpos != -1)
            {
                sub_1 = strSubType.Substring(0, numSecondpos).Trim();
                not_used = (strSubType.Substring(numSecondpos + 1).Trim());
                strSubType = sub_1;
            }
            m_Logger.Log("SetValue_Internal 1", 10);
            if (strSubType == string.Empty)
            {
                nSub = 0;
            }
            else
            {
                nSub = int.Parse(strSubType);
            }
            m_Logger.Log("SetValue_Internal 2", 10);
            m_bValueOK = true;
            // Because the map was just cleared, each TryGetValue below misses and usValue stays 0.
            // Each register gets only the item's own bits, and AddDataToBlocks restores the rest
            // from the block through the mask.
            m_DataMap.Clear();
            byte[] aValues = new byte[0];
            ushort[] usNewValues = new ushort[0];
            m_Logger.Log("SetValue_Internal 3 : m_strValue=" + m_strValue, 10);
            if (int.Parse((type.Trim())) != 15 && int.Parse((type.Trim())) != 16 && m_strValue.IndexOfAny("abcdefABCDEF".ToCharArray()) == -1 && m_strValue.IndexOf(".") != -1)
            {
                _ = m_type;
            }
            ushort usValue = 0;
            switch (int.Parse((type.Trim())))
            {
                case (int)DataType.Byte:
                case (int)DataType.ByteNoOffset:
                    {
                        try
                        {
                            nVal = Convert.ToInt32(m_strValue);
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        // Example: "200" from a high-byte start gives 0xC800. Only the low 8 bits
                        // of the number are kept.
                        nVal = (nVal & 255) << (m_bLowByte ? 0 : 8);
                        usValue = 0;
                        if (m_DataMap.TryGetValue(m_registers[0], out usValue))
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        else
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        break;
                    }

                case (int)DataType.ByteWMZ1ModeOrTariff:
                    {
                        try
                        {
                            nVal = Convert.ToInt32(m_strValue);
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        nVal = (nVal & 255) << (m_bLowByte ? 0 : 8);
                        usValue = 0;
                        if (m_DataMap.TryGetValue(m_registers[0], out usValue))
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        else
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        break;
                    }

                case (int)DataType.Int16Intel:
                    {
                        numOffset = this.m_registers.Count;
                        try
                        {
                            nVal = Convert.ToInt32(m_strValue);
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        // A low start stores the value in one register. Example: 4660 gives
                        // 0x1234, and -2 gives 0xFFFE through the ushort cast.
                        if (m_bLowByte)
                        {
                            usValue = 0;
                            m_DataMap.TryGetValue(m_registers[0], out usValue);
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        else
                        {
                            // For a high-byte start each register gets one byte of the value: the
                            // low byte to the high half of the first register, the high byte to the
                            // low half of the second.
                            Byte[] pBuffer = new byte[2];
                            int iCount = 2;
                            Array.Copy(BitConverter.GetBytes(nVal), 0, pBuffer, 0, iCount);
                            for (int i = 0; i < numOffset; i++)
                            {
                                usValue = 0;
                                m_DataMap.TryGetValue(m_registers[0], out usValue);
                                m_DataMap.Add(m_registers[i], (ushort)(pBuffer[i] << (i == 0 ? 8 : 0)));
                            }
                        }
                        m_Logger.Log("SetValue_Internal : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + aValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        break;
                    }

                case (int)DataType.Int16IntelMDBReg:
                    {
                        // No try here, so a non-numeric value throws out to the caller of
                        // SetValue. Example: "-1" is stored as 0xFFFF.
                        nVal = Convert.ToInt32(m_strValue);
                        m_DataMap.Add(m_registers[0], (ushort)nVal);
                        break;
                    }

                case (int)DataType.Int16IntelMDBSollIst:
                    {
                        nVal = Convert.ToInt32(m_strValue);
                        m_DataMap.Add(m_registers[0], (ushort)nVal);
                        break;
                    }

                case (int)DataType.ErrMsgCodeFrom2Reg:
                    {
                        ushort usDir = 0;
                        ushort usFsr = 0;
                        int nDirBit = 0;
                        int nFsrBit = 0;
                        nVal = Convert.ToInt32(m_strValue);
                        // 0 sets only the second word's bit, 1 sets both bits, and any other
                        // number clears both, which GetValue reads back as 2.
                        if (nVal == 0)
                        {
                            nFsrBit = 1;
                        }
                        else if (nVal == 1)
                        {
                            nDirBit = 1;
                            nFsrBit = 1;
                        }
                        m_registers.Sort();
                        if (m_DataMap.TryGetValue(m_registers[0], out usDir))
                        {
                            // Only bit nSub changes. The other bits come from the block through
                            // the mask in AddDataToBlocks.
                            usDir = (ushort)((usDir & ~(1 << nSub)) | (nDirBit << nSub));
                            m_DataMap.Add(m_registers[0], usDir);
                        }
                        else
                        {
                            usDir = (ushort)((usDir & ~(1 << nSub)) | (nDirBit << nSub));
                            m_DataMap.Add(m_registers[0], usDir);
                        }
                        if (m_DataMap.TryGetValue(m_registers[1], out usFsr))
                        {
                            usFsr = (ushort)((usFsr & ~(1 << nSub)) | (nFsrBit << nSub));
                            m_DataMap.Add(m_registers[1], usFsr);
                            break;
                        }
                        usFsr = (ushort)((usFsr & ~(1 << nSub)) | (nFsrBit << nSub));
                        m_DataMap.Add(m_registers[1], usFsr);
                        break;
                    }

                case (int)DataType.ByteTemp:
                    {
                        try
                        {
                            nVal = Convert.ToInt32(m_strValue);
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        // Inverse of GetValue: -30 to 204 gain 30 and other values gain 285.
                        // Example: 20 gives 50, and -45 gives 240.
                        nVal = ((-30 <= nVal) && (nVal <= 0xcc)) ? (nVal + 30) : (nVal + 285);

                        usValue = 0;
                        nVal = (nVal & 255) << (m_bLowByte ? 0 : 8);
                        if (m_DataMap.TryGetValue(m_registers[0], out usValue))
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        else
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        break;
                    }

                case (int)DataType.ByteRoomRef:
                    {
                        try
                        {
                            NumberStyles style = NumberStyles.Number;
                            string numberDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                            string str = m_strValue;
                            // A dot is replaced by the current culture's separator before parsing.
                            // The doubled value is cut toward zero. Example: "22.5" gives 45.
                            str = str.Replace(".", numberDecimalSeparator);
                            nVal = (int)(2.0 * double.Parse(str, style));
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        usValue = 0;
                        nVal = (nVal & 255) << (m_bLowByte ? 0 : 8);
                        if (m_DataMap.TryGetValue(m_registers[0], out usValue))
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        else
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        break;
                    }

                case (int)DataType.DayOfYear:
                    {
                        numOffset = this.m_registers.Count;
                        aValues = new byte[2];
                        try
                        {
                            nVal = Convert.ToInt32(m_strValue);
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        // Index 0 is the day and index 1 the month. Example: 79 in a non-leap
                        // current year gives day 20 and month 3.
                        aValues[0] = GetMonthDay(nVal, 0);
                        aValues[1] = GetMonthDay(nVal, 1);
                        // A high start puts the day in the high byte of the first register and the
                        // month in the second register's low byte, mirroring GetValue's one-byte
                        // shift.
                        if (!m_bLowByte)
                        {
                            for (int i = 0; i < numOffset; i++)
                            {
                                usValue = 0;
                                if (m_DataMap.TryGetValue(m_registers[i], out usValue))
                                {
                                    m_DataMap.Add(m_registers[i], (ushort)((aValues[i] << (i == 0 ? 8 : 0)) | ((int)usValue)));
                                }
                                else
                                {
                                    m_DataMap.Add(m_registers[i], (ushort)((aValues[i] << (i == 0 ? 8 : 0)) | ((int)usValue)));
                                }
                            }
                        }
                        else
                        {
                            // A low start packs day in the low byte and month in the high byte.
                            // Example: 0x0314 for day 20 of month 3.
                            m_DataMap.Add(m_registers[0], BitConverter.ToUInt16(aValues, 0));
                        }
                        break;
                    }

                case (int)DataType.Text:
                    {
                        aValues = new byte[m_registers.Count * 2];
                        for (int i = 0; i < m_registers.Count * 2; i++)
                        {
                            aValues[i] = (byte)0;
                        }
                        Byte[] bytes = Encoding.ASCII.GetBytes(m_strValue.ToCharArray());
                        // The text must fit in two bytes per register, or Array.Copy throws.
                        // Unused bytes stay 0, which GetValue treats as the end of the text.
                        Array.Copy(bytes, 0, aValues, 0, bytes.Length);
                        numOffset = this.m_registers.Count;
                        if (aValues.Length % 2 != 0)
                        {
                            Array.Resize(ref aValues, (aValues.Length + 1));
                        }
                        // A high start shifts every byte up by one and zeroes byte 0, dropping the
                        // last byte. Example: "AB" with a low start gives the single word 0x4241.
                        if (!m_bLowByte)
                        {
                            Array.Copy(aValues, 0, aValues, 1, (aValues.Length - 1));
                            aValues[0] = 0;
                        }
                        for (int i = 0; i < numOffset; i++)
                        {
                            nVal = System.BitConverter.ToUInt16(aValues, i * 2);
                            byte[] tmp = BitConverter.GetBytes(nVal);

                            m_DataMap.Add(m_registers[i], BitConverter.ToUInt16(tmp, 0));
                        }
                        m_Logger.Log("SetValue_Internal : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + aValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        break;
                    }

                case (int)DataType.ByteArray:
                    {
                        m_Logger.Log("SetValue_Internal : item : " + m_strID + " nSub=" + nSub.ToString() + " registers count=" + m_registers.Count.ToString() + "  " + m_bLowByte.ToString(), 10);
                        aValues = new byte[m_registers.Count * 2];
                        for (int i = 0; i < m_registers.Count * 2; i++)
                        {
                            // Bytes not given by the value stay 0xFF. Each pair of hex digits
                            // fills one byte, and an odd last digit is ignored.
                            aValues[i] = (byte)0xff;
                        }
                        for (int i = 0; i < (m_strValue.Length / 2); i++)
                        {
                            aValues[i] = Convert.ToByte(m_strValue.Substring(i * 2, 2), 16);
                        }
                        if (!m_bLowByte)
                        {
                            // Adds two bytes so the shifted buffer still has room for every
                            // register word after the one-byte move.
                            Array.Resize(ref aValues, (aValues.Length + ((aValues.Length % 2 != 0) ? 2 : 2)));
                            Array.Copy(aValues, 0, aValues, 1, (aValues.Length - 1));
                            aValues[0] = 0;
                        }
                        numOffset = this.m_registers.Count;
                        for (int i = 0; i < numOffset; i++)
                        {
                            ushort usTmp = System.BitConverter.ToUInt16(aValues, i * 2);
                            m_DataMap.Add(m_registers[i], usTmp);
                        }
                        m_Logger.Log("SetValue_Internal : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + aValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        m_Logger.Log("SetValue_Internal : item : " + m_strID + " Value=" + m_strValue, 10);
                        break;
                    }

                case (int)DataType.Int16IntelElement:
                    {
                        // Int16IntelElement values are not encoded. Only m_type changes, and
                        // m_DataMap stays empty for the merge.
                        m_type = DataType.TypeUnknown;
                        break;
                    }

                case (int)DataType.CoilByte:
                    {
                        nVal = Convert.ToInt32(m_strValue);
                        m_DataMap.Add(m_registers[0], (ushort)nVal);
                        break;
                    }

                case (int)DataType.BitsInByte:
                    {
                        m_Logger.Log("SetValue_Internal : item : " + m_strID + " Value=" + m_strValue, 10);
                        usValue = 0;
                        try
                        {
                            nVal = Convert.ToInt32(m_strValue);
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        // A non-zero value sets the item's bit. Zero stores 0, and the mask in
                        // AddDataToBlocks then clears that bit in the block word. Example: nSub 3
                        // from a high start gives 0x0800.
                        if (nVal != 0)
                        {
                            if (nSub > 7)
                            {
                                nVal = (1 << nSub);
                            }
                            else
                            {
                                nVal = 1 << nSub;
                                nVal <<= (m_bLowByte ? 0 : 8);

                            }
                        }
                        if (m_DataMap.TryGetValue(m_registers[0], out usValue))
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                            m_Logger.Log("SetValue_Internal : item : " + m_strID + " found in map", 10);
                        }
                        else
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        break;
                    }

                case (int)DataType.Int16IntelMDBRegArray:
                    {
                        m_Logger.Log("SetValue_Internal : item : " + m_strID + " nSub=" + nSub.ToString() + " registers count=" + m_registers.Count.ToString() + "  ", 10);
                        usNewValues = new ushort[m_registers.Count];
                        for (int i = 0; i < m_registers.Count; i++)
                        {
                            usNewValues[i] = 0xffff;
                        }
                        // Four digits a register, as GetValue shows them: hex, decimal for item
                        // 200. Each register goes into aValues low byte first.
                        aValues = new byte[m_registers.Count * 2];
                        // Four characters per register. A value shorter than the item leaves the
                        // remaining registers 0, and a longer one makes Array.Copy throw.
                        for (int i = 0; i < (m_strValue.Length / 4); i++)
                        {
                            Array.Copy(BitConverter.GetBytes(Convert.ToUInt16(m_strValue.Substring(i * 4, 4), (m_strID == "200") ? 10 : 16)), 0, aValues, i * 2, 2);
                        }
                        if (!m_bLowByte)
                        {
                            Array.Resize(ref aValues, (aValues.Length + 2));
                            Array.Copy(aValues, 0, aValues, 1, (aValues.Length - 1));
                        }
                        numOffset = this.m_registers.Count;
                        for (int i = 0; i < numOffset; i++)
                        {
                            ushort usTmp = System.BitConverter.ToUInt16(aValues, i * 2);
                            m_DataMap.Add(m_registers[i], usTmp);
                        }
                        m_Logger.Log("SetValue_Internal : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + aValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        m_Logger.Log("SetValue_Internal : item : " + m_strID + " Value=" + m_strValue, 10);
                        break;
                    }
            }
        }

        /// <summary>
        /// Encodes m_strValue for the older layout, with one byte per register for multi-byte types
        /// and no byte shifting. m_DataMap is cleared first, as in the newer method.
        /// </summary>
        void SetValue_Internal_Old()
        {
            int nSub;
            int nVal = 0;
            string type = ((m_DBData.strType).Trim());
            string strSubType = ((m_DBData.strSubType).Trim());
            m_Logger.Log("SetValue_Internal_Old : item : " + m_strID + " Value=" + m_strValue, 10);
            m_Logger.Log("SetValue_Internal_Old strType :" + type + " strSubType:" + strSubType, 10);
            int nPos = m_DBData.nPos;
            int nFsrBit = 0;
            int numShift = nPos % SPM_FACTOR;
            int numOffset = 1;
            m_bLowByte = (numShift == 0 || nPos == 0);
            string sub_1 = "";
            string not_used = "";
            int numSecondpos = strSubType.IndexOf(",");

            if (numSecondpos != -1)
            {
                sub_1 = strSubType.Substring(0, numSecondpos).Trim();
                not_used = strSubType.Substring(numSecondpos + 1).Trim();
                strSubType = sub_1;
            }
            m_Logger.Log("SetValue_Internal_Old 1", 10);
            if (strSubType == string.Empty)
            {
                nSub = 0;
            }
            else
            {
                nSub = int.Parse(strSubType);
            }
            m_Logger.Log("SetValue_Internal_Old 2", 10);
            m_bValueOK = true;
            m_DataMap.Clear();
            byte[] aValues = new byte[0];
            m_Logger.Log("SetValue_Internal_Old 3 : m_strValue=" + m_strValue, 10);
            if (int.Parse((type.Trim())) != 15 && int.Parse((type.Trim())) != 16 && m_strValue.IndexOfAny("abcdefABCDEF".ToCharArray()) == -1 && m_strValue.IndexOf(".") != -1)
            {
                _ = m_type;
            }
            ushort usValue = 0;
            switch (int.Parse((type.Trim())))
            {
                case (int)DataType.Byte:
                case (int)DataType.ByteNoOffset:
                    {
                        try
                        {
                            nVal = Convert.ToInt32(m_strValue);
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        nVal = (nVal & 255) << (m_bLowByte ? 0 : 8);
                        if (m_DataMap.TryGetValue(m_registers[0], out usValue))
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        else
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        break;
                    }

                case (int)DataType.ByteWMZ1ModeOrTariff:
                    {
                        try
                        {
                            nVal = Convert.ToInt32(m_strValue);
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        nVal = (nVal & 255) << (m_bLowByte ? 0 : 8);
                        if (m_DataMap.TryGetValue(m_registers[0], out usValue))
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        else
                        {
                            m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                        }
                        break;
                    }

                case (int)DataType.Int16Intel:
                    {
                        numOffset = this.m_registers.Count;
                        try
                        {
                            nVal = Convert.ToInt32(m_strValue);
                            Byte[] pBuffer = new byte[2];
                            int iCount = 2;
                            Array.Copy(BitConverter.GetBytes(nVal), 0, pBuffer, 0, iCount);
                            // Register i gets byte i of the value in its low half. Example: 4660
                            // gives 0x0034 and 0x0012. Only the Convert failure is caught, so
                            // nothing is stored then.
                            for (int i = 0; i < numOffset; i++)
                            {
                                usValue = 0;
                                m_DataMap.TryGetValue(m_registers[0], out usValue);
                                m_DataMap.Add(m_registers[i], pBuffer[i]);
                            }
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        m_Logger.Log("SetValue_Internal_Old : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + aValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        break;
                    }

                case (int)DataType.Int16IntelMDBReg:
                    {
                        nVal = Convert.ToInt32(m_strValue);
                        m_DataMap.Add(m_registers[0], (ushort)nVal);
                        break;
                    }

                case (int)DataType.Int16IntelMDBSollIst:
                    {
                        nVal = Convert.ToInt32(m_strValue);
                        m_DataMap.Add(m_registers[0], (ushort)nVal);
                        break;
                    }

                case (int)DataType.ErrMsgCodeFrom2Reg:
                    {
                        ushort usDir = 0;
                        ushort usFsr = 0;
                        int nDirBit = 0;
                        nFsrBit = 0;
                        nVal = Convert.ToInt32(m_strValue);
                        if (nVal == 0)
                        {
                            nFsrBit = 1;
                        }
                        else if (nVal == 1)
                        {
                            nDirBit = 1;
                            nFsrBit = 1;
                        }
                        m_registers.Sort();
                        // Bits above 7 go to the main+1 and second+1 registers as bit nSub%8, and
                        // lower bits to the main and second registers, matching
                        // GetValue_Internal_Old.
                        if (nSub > 7)
                        {
                            if (m_DataMap.TryGetValue(m_registers[1], out usDir))
                            {
                                usDir = (ushort)((usDir & ~(1 << (nSub % 8))) | (nDirBit << (nSub % 8)));
                                m_DataMap.Add(m_registers[1], usDir);
                            }
                            else
                            {
                                usDir = (ushort)((usDir & ~(1 << (nSub % 8))) | (nDirBit << (nSub % 8)));
                                m_DataMap.Add(m_registers[1], usDir);
                            }
                            if (m_DataMap.TryGetValue(m_registers[3], out usFsr))
                            {
                                usFsr = (ushort)((usFsr & ~(1 << (nSub % 8))) | (nFsrBit << (nSub % 8)));
                                m_DataMap.Add(m_registers[3], usFsr);
                            }
                            else
                            {
                                usFsr = (ushort)((usFsr & ~(1 << (nSub % 8))) | (nFsrBit << (nSub % 8)));
                                m_DataMap.Add(m_registers[3], usFsr);
                            }
                            break;
                        }
                        if (m_DataMap.TryGetValue(m_registers[0], out usDir))
                        {
                            usDir = (ushort)((usDir & ~(1 << nSub)) | (nDirBit << nSub));
                            m_DataMap.Add(m_registers[0], usDir);
                        }
                        else
                        {
                            usDir = (ushort)((usDir & ~(1 << nSub)) | (nDirBit << nSub));
                            m_DataMap.Add(m_registers[0], usDir);
                        }
                        if (m_DataMap.TryGetValue(m_registers[2], out usFsr))
                        {
                            usFsr = (ushort)((usFsr & ~(1 << nSub)) | (nFsrBit << nSub));
                            m_DataMap.Add(m_registers[2], usFsr);
                        }
                        else
                        {
                            usFsr = (ushort)((usFsr & ~(1 << nSub)) | (nFsrBit << nSub));
                            m_DataMap.Add(m_registers[2], usFsr);
                        }
                        break;
                    }

                case (int)DataType.ByteTemp:
                    {
                        try
                        {
                            nVal = Convert.ToInt32(m_strValue);
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        nVal = ((-30 <= nVal) && (nVal <= 0xcc)) ? (nVal + 30) : (nVal + 285);
                        nVal = (nVal & 255) << (m_bLowByte ? 0 : 8);
                        // Unlike the newer method, this stores the byte directly without a lookup.
                        // The result is the same, since the map was just cleared.
                        m_DataMap.Add(m_registers[0], (ushort)nVal);
                        break;
                    }

                case (int)DataType.ByteRoomRef:
                    {
                        try
                        {
                            NumberStyles style = NumberStyles.Number;
                            string numberDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                            string str = m_strValue;
                            str = str.Replace(".", numberDecimalSeparator);
                            nVal = (int)(2.0 * double.Parse(str, style));
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        nVal = (nVal & 255) << (m_bLowByte ? 0 : 8);
                        m_DataMap.Add(m_registers[0], (ushort)nVal);
                        break;
                    }

                case (int)DataType.DayOfYear:
                    {
                        numOffset = this.m_registers.Count;
                        aValues = new byte[2];
                        try
                        {
                            nVal = Convert.ToInt32(m_strValue);
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        aValues[0] = GetMonthDay(nVal, 0);
                        aValues[1] = GetMonthDay(nVal, 1);
                        // Register 0 gets the day and register 1 the month, each as its whole
                        // word.
                        for (int i = 0; i < numOffset; i++)
                        {
                            usValue = 0;
                            if (m_DataMap.TryGetValue(m_registers[i], out usValue))
                            {
                                m_DataMap.Add(m_registers[i], (ushort)aValues[i]);
                            }
                            else
                            {
                                m_DataMap.Add(m_registers[i], (ushort)aValues[i]);
                            }
                        }
                        break;
                    }
                case (int)DataType.Text:
                    {
                        aValues = new byte[m_registers.Count];
                        for (int i = 0; i < m_registers.Count; i++)
                        {
                            aValues[i] = (byte)0;
                        }
                        // One character per register. A text longer than the register count makes
                        // Array.Copy throw, and shorter text leaves zeros.
                        Byte[] bytes = Encoding.ASCII.GetBytes(m_strValue.ToCharArray());
                        Array.Copy(bytes, 0, aValues, 0, bytes.Length);
                        numOffset = this.m_registers.Count;
                        for (int i = 0; i < numOffset; i++)
                        {
                            m_DataMap.Add(m_registers[i], (ushort)aValues[i]);
                        }
                        m_Logger.Log("SetValue_Internal_Old : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + aValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        break;
                    }
                case (int)DataType.ByteArray:
                    {
                        m_Logger.Log("SetValue_Internal_Old : item : " + m_strID + " nSub=" + nSub.ToString() + " registers count=" + m_registers.Count.ToString() + "  " + m_bLowByte.ToString(), 10);
                        aValues = new byte[m_registers.Count];
                        for (int i = 0; i < m_registers.Count; i++)
                        {
                            aValues[i] = (byte)0xff;
                        }
                        for (int i = 0; i < (m_strValue.Length / 2); i++)
                        {
                            aValues[i] = Convert.ToByte(m_strValue.Substring(i * 2, 2), 16);
                        }
                        numOffset = this.m_registers.Count;
                        for (int i = 0; i < numOffset; i++)
                        {
                            ushort usTmp = (ushort)aValues[i];
                            m_DataMap.Add(m_registers[i], usTmp);
                        }
                        m_Logger.Log("SetValue_Internal_Old : item : " + m_strID + " nSub=" + nSub.ToString() + "   byteArray length=" + aValues.Length.ToString() + " registers count=" + numOffset.ToString() + "  " + m_bLowByte.ToString(), 10);
                        m_Logger.Log("SetValue_Internal_Old : item : " + m_strID + " Value=" + m_strValue, 10);
                        break;
                    }

                case (int)DataType.Int16IntelElement:
                    {
                        m_type = DataType.TypeUnknown;
                        break;
                    }

                case (int)DataType.CoilByte:
                    {
                        nVal = Convert.ToInt32(m_strValue);
                        m_DataMap.Add(m_registers[0], (ushort)nVal);
                        break;
                    }

                case (int)DataType.BitsInByte:
                    {
                        usValue = 0;
                        try
                        {
                            nVal = Convert.ToInt32(m_strValue);
                        }
                        catch (Exception err)
                        {
                            m_Logger.Log(err.Message,10);
                        }
                        // Zero stores nothing, so AddDataToBlocks finds no word and merges 0, and
                        // the mask clears the bit.
                        if (nVal != 0)
                        {
                            if (nSub > 7)
                            {
                                nVal = (1 << (nSub % 8));
                                if (m_DataMap.TryGetValue(m_registers[0], out usValue))
                                {
                                    m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                                    m_Logger.Log("SetValue_Internal_Old : item : " + m_strID + " found in map", 10);
                                }
                                else
                                {
                                    m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                                }
                            }
                            else
                            {
                                nVal = 1 << nSub;
                                nVal <<= (m_bLowByte ? 0 : 8);
                                if (m_DataMap.TryGetValue(m_registers[0], out usValue))
                                {
                                    m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                                    m_Logger.Log("SetValue_Internal_Old : item : " + m_strID + " found in map", 10);
                                }
                                else
                                {
                                    m_DataMap.Add(m_registers[0], (ushort)(nVal | usValue));
                                }
                            }
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Turns month and day into a day of the year using the current year's month lengths, and
        /// writes it to strDatex. Example: month 3, day 20 gives 79, or 80 in a leap year. Month 0
        /// or 1 gives nDay.
        /// </summary>
        int SetDayOfYear(int nMonth, int nDay, ref String strDatex)
        {
            try
            {
                int month = 1;
                int days = 0;
                while (month < nMonth)
                {
                    // A month above 12 makes DaysInMonth throw. The catch then leaves strDatex
                    // unchanged, and the method still returns 0.
                    days += DateTime.DaysInMonth(DateTime.Now.Year, month++);
                }
                days += nDay;
                strDatex = days.ToString();
            }
            catch (Exception)
            {
            }
            m_Logger.Log(string.Format("SetDayOfYear >> {0} ", strDatex), 10);
            return 0;
        }

        /// <summary>
        /// Splits a day of the year into the day in its month (nMonthOrDay 0) or the month (any
        /// other value), using the current year. Values outside 1 to 366 give 0.
        /// </summary>
        byte GetMonthDay(int nDayOfYear, int nMonthOrDay)
        {
            if ((nDayOfYear < 1) || (nDayOfYear > 366))
            {
                return 0;
            }
            bool retFlag = false;
            int month = 1;
            int year = DateTime.Now.Year;
            // Day 366 of a non-leap year is treated as day 365, so it becomes 31 December.
            if ((nDayOfYear == 366) && !DateTime.IsLeapYear(year))
            {
                nDayOfYear--;
            }
            do
            {
                int days = DateTime.DaysInMonth(year, month);
                // Example: 79 in a non-leap year subtracts 31 and 28, leaving 20, which fits
                // March, so the result is 20 or 3.
                if (days >= nDayOfYear)
                {
                    retFlag = true;
                    if (nMonthOrDay != 0)
                    {
                        return (byte)month;
                    }
                    return (byte)nDayOfYear;
                }
                nDayOfYear -= days;
                month++;
            }
            while (!retFlag);
            return 0xff;
        }

        /// <summary>
        /// Shows an error to the user. Only this method names the WPF message box, so the item's
        /// other methods also run where WPF is missing.
        /// </summary>
        static void showMessage(string a_strText)
        {
            // MessageBox.Show is modal, so initialize, AddRegistersToBlocks and ReadData(byte[])
            // wait here until the box is closed.
            MessageBox.Show(a_strText);
        }

        /// <summary>
        /// Dates every linked block back by DECAY_TIME, so the next ReadData reads and the next
        /// WriteData writes each of them even without bInforce.
        /// </summary>
        public void ResetTimeStamps()
        {
            foreach (KeyValuePair<uint, C55xxBlock> pair in m_BlockMap)
            {
                C55xxBlock tmp = pair.Value;
                tmp.timeStamp = CPerformanceCounter.getAbsoluteMS() - DECAY_TIME;
                m_Logger.Log("CKTCommItem : ResetTimeStamps", 10);
            }
        }
        /// <summary>
        /// Returns the start of the block for whichever register the dictionary enumerates first,
        /// or 40000 when the item has no block yet.
        /// </summary>
        public ushort GetStartRegister()
        {
            foreach (KeyValuePair<uint, C55xxBlock> pair in m_BlockMap)
            {
                return (ushort)(pair.Value.nStart);
            }
            return 40000;
        }
    }
}
