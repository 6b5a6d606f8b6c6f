/*
 * Builds and parses the system message that asks to start a sync for a profile and process.
 * createMessage writes the cradled flag, the profile and process ids and the process count inside
 * md. These are followed by optional blocks of filters, row limits, sort orders and field
 * overrides, each written only when its list has items. processMessage scans the incoming XML node
 * by node with the shared XMLReader, dispatching on element names rather than position, and hands
 * each block to a loader that fills the matching list. Most unparsable attribute values fall back
 * to -1 or a default enum value instead of failing the message.
 */
using MIROLIX.Data.Constants;
using MIROLIX.IO.Core;
using MIROLIX.Net.Core;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

namespace MIROLIX.TracerPlus.IO.Core
{
    /// <summary>
    /// Encapsulates a message to synchonize a Process and the data associated with a Process
    /// </summary>
	public class TPC_Msg_SyncRequest : TPC_Msg_Base
    {
        #region MEMBER VARIABLES
        /// <summary>
        /// Whether the device is cradled; sent as 1 or 0.
        /// </summary>
        private bool m_bIsCradled;

        /// <summary>
        /// -1 means no profile, and it is the fallback when prof_id cannot be parsed.
        /// </summary>
        private int m_nProfileID = -1;

        /// <summary>
        /// -1 means no process, and it is the fallback when proc_id cannot be parsed.
        /// </summary>
        private int m_nProcessID = -1;

        /// <summary>
        /// Number of processes in the sync; 0 until set, and the fallback when proc_cnt cannot be
        /// parsed.
        /// </summary>
        private int m_nProcessCount;

        /// <summary>
        /// Starts as NOTSET. That is what goes out in flt_type if filters are added without setting
        /// a type, and it is also the loader's fallback.
        /// </summary>
        MIROLIX.Data.Constants.eMIROLIX_DataSetFilterType m_eFilterType = MIROLIX.Data.Constants.eMIROLIX_DataSetFilterType.NOTSET;

        /// <summary>
        /// Filled by callers before createMessage, or by _loadSyncFiltersFromXml when a message is
        /// read.
        /// </summary>
        private List<MIROLIX_SyncProcessFilter> m_pSyncFilters;

        private List<MIROLIX_SyncProcessLimit> m_pSyncLimits;

        private List<MIROLIX_SyncProcessSortBy> m_pSyncSortBys;

		/// <summary>
		/// Unlike the other lists, this one can be replaced through its setter, and it is cleared
		/// each time overrides are loaded.
		/// </summary>
		private List<MIROLIX.IO.Core.MIROLIX_SyncOverrideField> m_pSyncFieldOverrides;

        #endregion
        #region CONSTRUCTORS
        public TPC_Msg_SyncRequest(ITPC_MsgHandler pOwner) : base(pOwner)
        {
            MessageType = eTPC_MsgType.System;
            MessageID = eTPC_MsgID.BeginSyncRequest;
        }
        #endregion
        #region PROPERTIES
        /// <summary>
        /// Indicates whether the iMIROLIX is cradled
        /// </summary>
        public bool IsCradled
        {
            get { return m_bIsCradled; }
            set { m_bIsCradled = value; }
        }
        /// <summary>
        /// Gets/Sets the Profile ID
        /// </summary>
        public int ProfileID
        {
            get { return m_nProfileID; }
            set { m_nProfileID = value; }
        }
        /// <summary>
        /// Gets/Sets the Process id.
        /// </summary>
        public int ProcessID
        {
            get { return m_nProcessID; }
            set { m_nProcessID = value; }
        }
        /// <summary>
        /// Gets or sets the number of Processes we are synching
        /// </summary>
        public int ProcessCount
        {
            get { return m_nProcessCount; }
            set { m_nProcessCount = value; }
        }

        /// <summary>
        /// Filter type
        /// </summary>
        public MIROLIX.Data.Constants.eMIROLIX_DataSetFilterType FilterType
        {
            get { return m_eFilterType; }
            set { m_eFilterType = value; }
        }

        /// <summary>
        /// Gets the sync filters to be sent.
        /// </summary>
        public List<MIROLIX_SyncProcessFilter> SyncFilters
        {
            get
            {
                // Created on first access, so the getter never returns null and callers can add
                // items directly.
                if (m_pSyncFilters == null)
                {
                    m_pSyncFilters = new List<MIROLIX_SyncProcessFilter>();
                }
                return m_pSyncFilters;
            }
        }

        /// <summary>
        /// Gets the sync limits to be sent.
        /// </summary>
        public List<MIROLIX_SyncProcessLimit> SyncLimits
        {
            get
            {
                if (m_pSyncLimits == null)
                {
                    m_pSyncLimits = new List<MIROLIX_SyncProcessLimit>();
                }
                return m_pSyncLimits;
            }
        }

        /// <summary>
        /// Overrides for which fields to send. The base message only sends down certain fields based on 
        /// token defaults. This allows us to override those to return only the fields this resource (iMIROLIX) 
        /// requires.
        /// </summary>
        public List<MIROLIX_SyncOverrideField> SyncFieldOverrides
        {
            get
            {
                if (m_pSyncFieldOverrides == null)
                {
                    m_pSyncFieldOverrides = new List<MIROLIX_SyncOverrideField>();
                }
                return m_pSyncFieldOverrides;
            }
            set
            {
                // Assigning null is allowed; the getter then creates a new empty list on the next
                // read.
                if (value != m_pSyncFieldOverrides)
                {
                    m_pSyncFieldOverrides = value;
                }
            }
        }
        /// <summary>
        /// Gets the sort bys to be sent.
        /// </summary>
        public List<MIROLIX_SyncProcessSortBy> SyncSortBys
        {
            get
            {
                if (m_pSyncSortBys == null)
                {
                    m_pSyncSortBys = new List<MIROLIX_SyncProcessSortBy>();
                }
                return m_pSyncSortBys;
            }
        }
        
        #endregion

        #region METHODS

        #region MESSAGE CONSTRUCTION
        /// <summary>
        /// The four optional blocks follow the fixed fields in the order filters, limits, sort bys,
        /// overrides. processMessage matches them by name, so it does not depend on this order.
        /// </summary>
        public override bool createMessage()
        {
            bool bRetVal = false;
            try
            {
                XmlWriter xmlMessage = _openAndWriteMsgPrefix();
                xmlMessage.WriteStartElement("md");

                // bool.GetHashCode gives 1 for true and 0 for false, which processMessage checks
                // for before anything else.
                xmlMessage.WriteElementString("iscradled", IsCradled.GetHashCode().ToString());
                xmlMessage.WriteElementString("prof_id", ProfileID.ToString());
                xmlMessage.WriteElementString("proc_id", ProcessID.ToString());
                xmlMessage.WriteElementString("proc_cnt", ProcessCount.ToString());

                _addFiltersToMessage(xmlMessage);

                _addLimitsToMessage(xmlMessage);

                _addSortBysToMessage(xmlMessage);

				_addOverridesToMessage(xmlMessage);
                
                xmlMessage.WriteEndElement();

                _writeMsgSuffixAndClose(xmlMessage);
                //Call inherited...
                base.createMessage();
                //Everything fine
                bRetVal = true;
            }
            catch (Exception pEx)
            {
                bRetVal = false;
                writeExceptionToLog(pEx);
            }

            return bRetVal;
        }
        /// <summary>
        /// Writes the filters for this request to the message.
        /// </summary>
        /// <param name="xmlMessage"></param>
        protected void _addFiltersToMessage(XmlWriter xmlMessage)
        {
            // flt_type holds the numeric value of FilterType; the loader turns it back with
            // Enum.Parse, which accepts numeric strings.
            if ((SyncFilters != null) && (SyncFilters.Count > 0))
            {
                xmlMessage.WriteStartElement("filters");

                xmlMessage.WriteAttributeString("flt_type", FilterType.GetHashCode().ToString());

                foreach (MIROLIX_SyncProcessFilter fltr in SyncFilters)
                {
                    xmlMessage.WriteStartElement("filter");
                    xmlMessage.WriteAttributeString("prof_id", fltr.ProfileId.ToString());
                    xmlMessage.WriteAttributeString("proc_id", fltr.ProcessId.ToString());
                    xmlMessage.WriteAttributeString("flt_id", fltr.FilterId.ToString());
                    xmlMessage.WriteAttributeString("f_idx", fltr.FieldIndex.ToString());
                    // The operator travels as its integer value, and the filter value is the
                    // element's text.
                    xmlMessage.WriteAttributeString("flt_op", fltr.ComparisonOperator.GetHashCode().ToString());
                    xmlMessage.WriteString(fltr.FilterValue);
                    xmlMessage.WriteEndElement();

                }

                xmlMessage.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes the limits for this request to the message.
        /// </summary>
        /// <param name="xmlMessage"></param>
        protected void _addLimitsToMessage(XmlWriter xmlMessage)
        {
            if ((SyncLimits != null) && (SyncLimits.Count > 0))
            {
                xmlMessage.WriteStartElement("lms");

                foreach (MIROLIX_SyncProcessLimit li in SyncLimits)
                {
                    xmlMessage.WriteStartElement("lm");
                    xmlMessage.WriteAttributeString("prof_id", li.ProfileId.ToString());
                    xmlMessage.WriteAttributeString("proc_id", li.ProcessId.ToString());
                    xmlMessage.WriteAttributeString("sr", li.StartRow.ToString());
                    // sr is the start row and rc the row limit; the loader falls back to -1 for
                    // either when the attribute is missing or not a number.
                    xmlMessage.WriteAttributeString("rc", li.Limit.ToString());
                    xmlMessage.WriteEndElement();

                }

                xmlMessage.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes the sort by settings for this request to the message
        /// </summary>
        /// <param name="xmlMessage"></param>
        protected void _addSortBysToMessage(XmlWriter xmlMessage)
        {
            if ((SyncSortBys != null) && (SyncSortBys.Count > 0))
            {
                xmlMessage.WriteStartElement("sbys");

                foreach (MIROLIX_SyncProcessSortBy sb in SyncSortBys)
                {
                    xmlMessage.WriteStartElement("sb");
                    xmlMessage.WriteAttributeString("prof_id", sb.ProfileId.ToString());
                    xmlMessage.WriteAttributeString("proc_id", sb.ProcessId.ToString());
                    xmlMessage.WriteAttributeString("f_idx", sb.FieldIndex.ToString());
                    // The sort direction goes out as its integer value and comes back through
                    // Enum.Parse, with sbNoSort as the fallback.
                    xmlMessage.WriteAttributeString("sbd", sb.SortType.GetHashCode().ToString());
                    xmlMessage.WriteEndElement();

                }

                xmlMessage.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes the Field Overrides for this request to the message.
        /// </summary>
        /// <param name="xmlMessage"></param>
        protected void _addOverridesToMessage(XmlWriter xmlMessage)
        {
            if ((SyncFieldOverrides != null) && (SyncFieldOverrides.Count > 0))
            {
                xmlMessage.WriteStartElement("fld_ovrds");

                // Only bother with one override for now.
                xmlMessage.WriteStartElement("fld_ovrd");
                // Only one fld_ovrd is written, and it carries this message's ProfileID and
                // ProcessID. Each override becomes an fn child holding its field index and name.
                xmlMessage.WriteAttributeString("prof_id", ProfileID.ToString());
                xmlMessage.WriteAttributeString("proc_id", ProcessID.ToString());

                foreach (MIROLIX_SyncOverrideField ovr in SyncFieldOverrides)
                {
                    xmlMessage.WriteStartElement("fn");
                    xmlMessage.WriteAttributeString("f_idx", ovr.SyncField.FieldIndex.ToString());
                    xmlMessage.WriteString(ovr.SyncField.Name);
                    xmlMessage.WriteEndElement();

                }
                xmlMessage.WriteEndElement();

                xmlMessage.WriteEndElement();
            }
        }

        #endregion
        #region MESSAGE PROCESSING
        /// <summary>
        /// Reads the whole message in a single loop over XMLReader, matching elements by name, so
        /// the fixed fields and blocks may appear in any order and unknown elements are skipped.
        /// The result is true once any recognized element has been handled. It is false when none
        /// is found or when an exception escapes, which is logged.
        /// </summary>
        public override bool processMessage()
        {
            bool bRetVal = false;

            try
            {
                // Stop the destination handler from waiting on a message other than the iScan.
                // This is because this client may have alreadt been primed to return a particular
                // message, but we do not wish it to reply with anything other than a begin scan.
                if (TPSyncClient != null)
                {
                    TPSyncClient.NextExpectedMessage = null;
                }

                // ReadElementString and the loaders already leave the reader on the next node.
                // bReadMore makes the next pass examine that node instead of calling Read, which
                // would skip it. For example, after prof_id is read the reader sits on proc_id,
                // and that node is handled on the next pass.
                bool bReadMore = false;
                while (bReadMore || XMLReader.Read())
                {
                    bReadMore = false;
                    // Look for the messages this object supports.
                    if (XMLReader.Name.Equals("iscradled"))
                    {
                        string sIsCradled = XMLReader.ReadElementString("iscradled");
                        try
                        {
                            // 1 and 0 come from createMessage; other text, such as True, goes
                            // through Convert.ToBoolean. If that throws, IsCradled is unchanged
                            // and this element does not make the result true.
                            if (sIsCradled.Equals("0"))
                            {
                                IsCradled = false;
                            }
                            else if (sIsCradled.Equals("1"))
                            {
                                IsCradled = true;
                            }
                            else
                            {
                                IsCradled = Convert.ToBoolean(sIsCradled);
                            }

                            bRetVal = true;

                            bReadMore = true;
                            continue;
                        }
                        catch
                        {
                            continue;
                        }
                    }

                    if (XMLReader.Name.Equals("prof_id"))
                    {
                        try
                        {
                            string sID = XMLReader.ReadElementString("prof_id");
                            // A missing value or non-numeric text yields -1, and the element still
                            // counts as recognized.
                            ProfileID = Convert.ToInt32(sID);
                        }
                        catch
                        {
                            ProfileID = -1;
                        }
                        bRetVal = true;
                        bReadMore = true;
                    }
                    else if (XMLReader.Name.Equals("proc_id"))
                    {
                        try
                        {
                            string sID = XMLReader.ReadElementString("proc_id");
                            ProcessID = Convert.ToInt32(sID);
                        }
                        catch
                        {
                            ProcessID = -1;
                        }
                        bRetVal = true;
                        bReadMore = true;
                    }
                    else if (XMLReader.Name.Equals("proc_cnt"))
                    {
                        try
                        {
                            string sCount = XMLReader.ReadElementString("proc_cnt");
                            ProcessCount = Convert.ToInt32(sCount);
                        }
                        catch
                        {
                            ProcessCount = 0;
                        }
                        bRetVal = true;
                        bReadMore = true;
                    }
                    else if (XMLReader.Name.Equals("filters"))
                    {
                        _loadSyncFiltersFromXml();
                        // The filter loader stops on the closing filters tag, so this Read moves
                        // past it. The limit and sort loaders do the same Read themselves.
                        XMLReader.Read();

                        bRetVal = true;
                        bReadMore = true;
                    }
                    else if (XMLReader.Name.Equals("lms"))
                    {
                        _loadSyncLimitsFromXml();
                        bRetVal = true;
                        bReadMore = true;
                    }
                    else if (XMLReader.Name.Equals("fld_ovrds"))
                    {
                        _loadSyncOverridesFromXml();
                        // As with filters, the Read that steps past the closing fld_ovrds tag
                        // happens here rather than in the loader.
                        XMLReader.Read();
                        
                        bRetVal = true;
                        bReadMore = true;
                    }
                    else if (XMLReader.Name.Equals("sbys"))
                    {
                        _loadSortBysFromXml();
                        bRetVal = true;
                        bReadMore = true;
                    }
                }
            }
            catch (Exception pEx)
            {
                bRetVal = false;
                writeExceptionToLog(pEx);
            }

            return bRetVal;
        }
        /// <summary>
        /// Loads the filters from the XMLReader
        /// </summary>
        protected void _loadSyncFiltersFromXml()
        {
            // Runs only when the reader is on the filters element, so the flt_type attribute can
            // be read before moving to the first filter.
            if (XMLReader.Name.Equals("filters"))
            {
                string sFilterValue;

                try
                {
                    string sFilterType = XMLReader.GetAttribute("flt_type");
                    // Enum.Parse takes the number written by createMessage. A missing attribute,
                    // or text that is neither a name nor a number, gives NOTSET.
                    m_eFilterType = (MIROLIX.Data.Constants.eMIROLIX_DataSetFilterType)(Enum.Parse(typeof(MIROLIX.Data.Constants.eMIROLIX_DataSetFilterType), sFilterType));
                }
                catch
                {
                    m_eFilterType = MIROLIX.Data.Constants.eMIROLIX_DataSetFilterType.NOTSET;
                }

                // Reaches the first filter with ReadToFollowing and then walks its siblings; the
                // loop ends on the closing tag of the enclosing element.
                for (bool bItemRead = XMLReader.ReadToFollowing("filter"); bItemRead; bItemRead = XMLReader.ReadToNextSibling("filter"))
                {
                    if (!bItemRead)
                    {
                        break;//skip out if we can't find any
                    }

                    string sProfileId = XMLReader.GetAttribute("prof_id");
                    int nProfileId = -1;
                    try
                    {
                        // int.Parse throws on a missing attribute (null) or on non-numeric text,
                        // and both cases become -1; for example, prof_id="abc" gives -1.
                        nProfileId = int.Parse(sProfileId);
                    }
                    catch (Exception)
                    {
                        nProfileId = -1;
                    }

                    string sProcessId = XMLReader.GetAttribute("proc_id");
                    int nProcessId = -1;
                    try
                    {
                        nProcessId = int.Parse(sProcessId);
                    }
                    catch (Exception)
                    {
                        nProcessId = -1;
                    }

                    string sFilterId = XMLReader.GetAttribute("flt_id");
                    int nFilterId = -1;
                    try
                    {
                        nFilterId = int.Parse(sFilterId);
                    }
                    catch (Exception)
                    {
                        nFilterId = -1;
                    }

                    string sComparison = XMLReader.GetAttribute("flt_op");
                    MIROLIX.Data.Constants.eMIROLIX_ComparisonOperator eComparsion = MIROLIX.Data.Constants.eMIROLIX_ComparisonOperator.Equal;
                    try
                    {
                        // A missing or unparsable operator falls back to Equal.
                        eComparsion = (MIROLIX.Data.Constants.eMIROLIX_ComparisonOperator)(Enum.Parse(typeof(MIROLIX.Data.Constants.eMIROLIX_ComparisonOperator), sComparison));
                    }
                    catch (Exception)
                    {
                        eComparsion = MIROLIX.Data.Constants.eMIROLIX_ComparisonOperator.Equal;
                    }

                    string sFieldIndex = XMLReader.GetAttribute("f_idx");
                    int nFieldIndex = -1;
                    try
                    {
                        nFieldIndex = int.Parse(sFieldIndex);
                    }
                    catch (Exception)
                    {
                        nFieldIndex = -1;
                    }

                    // The attributes are read before ReadString, because ReadString moves the
                    // reader off the start tag to the end of the element.
                    sFilterValue = XMLReader.ReadString();

                    MIROLIX_SyncProcessFilter fltr = new MIROLIX_SyncProcessFilter();

                    fltr.FilterValue = sFilterValue;
                    fltr.ProfileId = nProfileId;
                    fltr.ProcessId = nProcessId;
                    fltr.FilterId = nFilterId;
                    fltr.FieldIndex = nFieldIndex;
                    fltr.ComparisonOperator = eComparsion;
                    SyncFilters.Add(fltr);
                }
            }
        }
        /// <summary>
        /// Loads the limits from the XMLReader
        /// </summary>
        protected void _loadSyncLimitsFromXml()
        {
            // Called with the reader on lms. Each lm adds one limit, with -1 for any attribute
            // that is missing or not a number; for example, sr="10" rc="x" gives StartRow 10 and
            // Limit -1.
            for (bool bItemRead = XMLReader.ReadToFollowing("lm"); bItemRead; bItemRead = XMLReader.ReadToNextSibling("lm"))
            {
                if (!bItemRead)
                {
                    break;//skip out if we can't find any
                }

                string sProfileId = XMLReader.GetAttribute("prof_id");
                int nProfileId = -1;
                try
                {
                    nProfileId = int.Parse(sProfileId);
                }
                catch (Exception)
                {
                    nProfileId = -1;
                }

                string sProcessId = XMLReader.GetAttribute("proc_id");
                int nProcessId = -1;
                try
                {
                    nProcessId = int.Parse(sProcessId);
                }
                catch (Exception)
                {
                    nProcessId = -1;
                }

                string sStart = XMLReader.GetAttribute("sr");
                int nStartRow = -1;
                try
                {
                    nStartRow = int.Parse(sStart);
                }
                catch (Exception)
                {
                    nStartRow = -1;
                }

                string sLimit = XMLReader.GetAttribute("rc");
                int nLimit = -1;
                try
                {
                    nLimit = int.Parse(sLimit);
                }
                catch (Exception)
                {
                    nLimit = -1;
                }

                MIROLIX_SyncProcessLimit lim = new MIROLIX_SyncProcessLimit();

                lim.ProfileId = nProfileId;
                lim.ProcessId = nProcessId;
                lim.StartRow = nStartRow;
                lim.Limit = nLimit;
                SyncLimits.Add(lim);
            }
            // Moves past the closing lms tag, so the caller's loop resumes on the next node
            // without another Read.
            XMLReader.Read();
        }
        /// <summary>
        /// Loads the sortbys from the XMLReader
        /// </summary>
        protected void _loadSortBysFromXml()
        {
            // Follows the same pattern as the limits: each sb gives a profile, process, field
            // index and direction, each with its own fallback.
            for (bool bItemRead = XMLReader.ReadToFollowing("sb"); bItemRead; bItemRead = XMLReader.ReadToNextSibling("sb"))
            {
                if (!bItemRead)
                {
                    break;//skip out if we can't find any
                }

                string sProfileId = XMLReader.GetAttribute("prof_id");
                int nProfileId = -1;
                try
                {
                    nProfileId = int.Parse(sProfileId);
                }
                catch (Exception)
                {
                    nProfileId = -1;
                }

                string sProcessId = XMLReader.GetAttribute("proc_id");
                int nProcessId = -1;
                try
                {
                    nProcessId = int.Parse(sProcessId);
                }
                catch (Exception)
                {
                    nProcessId = -1;
                }

                string sFieldIndex = XMLReader.GetAttribute("f_idx");
                int nFieldIndex = -1;
                try
                {
                    nFieldIndex = int.Parse(sFieldIndex);
                }
                catch (Exception)
                {
                    nFieldIndex = -1;
                }

                string sSortBy = XMLReader.GetAttribute("sbd");
                eMIROLIX_SortBy eSortBy = eMIROLIX_SortBy.sbNoSort;
                try
                {
                    eSortBy = (eMIROLIX_SortBy)(Enum.Parse(typeof(eMIROLIX_SortBy), sSortBy));
                }
                catch (Exception)
                {
                    eSortBy = eMIROLIX_SortBy.sbNoSort;
                }

                MIROLIX_SyncProcessSortBy sb = new MIROLIX_SyncProcessSortBy();

                sb.ProfileId = nProfileId;
                sb.ProcessId = nProcessId;
                sb.FieldIndex = nFieldIndex;
                sb.SortType = eSortBy;
                SyncSortBys.Add(sb);
            }
            // Steps past the closing sbys tag, as the limits loader does.
            XMLReader.Read();
        }
        /// <summary>
        /// Loads the field overrides from the XMLReader
        /// </summary>
        protected void _loadSyncOverridesFromXml()
        {
            // Any exception ends loading quietly. Overrides added before it stay in the list, and
            // processMessage still treats the block as handled.
            try
            {
                // Clearing first means the list holds only overrides from this message, even if
                // some were built or loaded before.
                SyncFieldOverrides.Clear();

                bool bItemRead = false;

                // Each fld_ovrd carries a profile id and a process id, which are copied onto every
                // field override inside it.
                bItemRead = XMLReader.ReadToFollowing("fld_ovrd");
                for (; bItemRead; bItemRead = XMLReader.ReadToNextSibling("fld_ovrd"))
                {
                    if (!bItemRead)
                    {
                        //skip out if we can't find any
						break;
                    }

                    string sProfileId = XMLReader.GetAttribute("prof_id");
                    int nProfileId = -1;
                    try
                    {
                        nProfileId = int.Parse(sProfileId);
                    }
                    catch (Exception)
                    {
                        nProfileId = -1;
                    }
                    string sProcessId = XMLReader.GetAttribute("proc_id");
                    int nProcessId = -1;
                    try
                    {
                        nProcessId = int.Parse(sProcessId);
                    }
                    catch (Exception)
                    {
                        nProcessId = -1;
                    }
                    // ReadToFollowing finds the first fn, then siblings follow. When they run out,
                    // the reader is at the end of the fld_ovrd, ready for the next one.
                    bool bFieldRead = XMLReader.ReadToFollowing("fn");
                    string sDBValue = "";
                    for (; bFieldRead; bFieldRead = XMLReader.ReadToNextSibling("fn"))
                    {
                        int nFieldIndex = -1;
                        int nDataType = 0;

                        // Without a dtype attribute the data type stays 0 and is cast to
                        // eMIROLIX_DataType as is. A non-numeric f_idx or dtype throws, and
                        // loading stops with the overrides added so far.
                        if (XMLReader.AttributeCount > 0)
                        {
                            string sFieldIndex = XMLReader.GetAttribute("f_idx");
                            if (sFieldIndex != null)
                            {
                                nFieldIndex = int.Parse(sFieldIndex);
                            }
                            string sDataType = XMLReader.GetAttribute("dtype");
                            if (sDataType != null)
                            {
                                nDataType = int.Parse(sDataType);
                            }
                        }

                        // The field name is the element's text; it is read after the attributes
                        // because ReadString leaves the start tag.
                        sDBValue = XMLReader.ReadString();

                        MIROLIX.IO.Core.MIROLIX_SyncOverrideField ovr = new MIROLIX.IO.Core.MIROLIX_SyncOverrideField();

                        ovr.SyncProfileId = nProfileId;
                        ovr.SyncProcessId = nProcessId;
                        ovr.SyncField.FieldIndex = nFieldIndex;
                        ovr.SyncField.Name = sDBValue;
                        ovr.SyncField.DataType = (MIROLIX.Data.Constants.eMIROLIX_DataType)nDataType;
                        SyncFieldOverrides.Add(ovr);
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion

        #endregion
    }
}
