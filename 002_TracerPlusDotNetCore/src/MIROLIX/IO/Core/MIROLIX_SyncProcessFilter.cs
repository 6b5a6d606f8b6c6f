/*
 * Extends the inherited data-set filter with three ids, for a profile, a process and a filter, so
 * a filter object can also say which sync process and filter it belongs to.
 */
using MIROLIX.Data.Core;

namespace MIROLIX.IO.Core
{
    //Collection of filter properties to query the data set
    public class MIROLIX_SyncProcessFilter : MIROLIX_DataSetFilter
    {
        #region members
        /// <summary>
        /// Each id is -1 until assigned, and nothing here checks the values.
        /// </summary>
        private int m_nProfileId = -1;
        private int m_nProcessId = -1;
        private int m_nFilterId = -1;
        #endregion
        #region ctor
        public MIROLIX_SyncProcessFilter() { }
        #endregion
        #region properties
        public int ProfileId
        {
            set { m_nProfileId = value; }
            get { return m_nProfileId; }
        }

        public int ProcessId
        {
            set { m_nProcessId = value; }
            get { return m_nProcessId; }
        }

        public int FilterId
        {
            set { m_nFilterId = value; }
            get { return m_nFilterId; }
        }

        #endregion
    }
}
