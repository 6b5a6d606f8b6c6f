/*
 * Holds one sort rule for a sync process: the profile and process it belongs to, the index of the
 * field to sort on and the direction, which it can render as a SQL-style keyword.
 */
using System;
using MIROLIX.Data.Core;

namespace MIROLIX.IO.Core
{
    //set of sort properties for a data set
    public class MIROLIX_SyncProcessSortBy
    {
        #region members
        private int m_nProfileId = -1;
        private int m_nProcessId = -1;
        private int m_nFieldIndex = -1;
        /// <summary>
        /// Left at the enum type's default value until it is assigned.
        /// </summary>
        private eMIROLIX_SortBy m_eSortType;
        #endregion
        #region ctor
        public MIROLIX_SyncProcessSortBy() { }
        #endregion
        #region properties
        public int ProfileId
        {
            get { return m_nProfileId; }
            set { m_nProfileId = value; }
        }

        public int ProcessId
        {
            get { return m_nProcessId; }
            set { m_nProcessId = value; }
        }

        public int FieldIndex
        {
            get { return m_nFieldIndex; }
            set { m_nFieldIndex = value; }
        }

        public eMIROLIX_SortBy SortType
        {
            get { return m_eSortType; }
            set { m_eSortType = value; }
        }

        /// <summary>
        /// Ascending gives "ASC" and descending gives "DESC". Any other value of the sort type
        /// gives an empty string.
        /// </summary>
        public string SortDirectionString
        {
            get {
                if (SortType.Equals(eMIROLIX_SortBy.sbSortAscending))
                {
                    return "ASC";
                }
                else if (SortType.Equals(eMIROLIX_SortBy.sbSortDescending))
                {
                    return "DESC";
                }
                else
                {
                    return "";
                }
            }
        }
        #endregion

    }
}
