/*
 * Holds a profile id, a process id, a start row and a row limit for populating a data set; all
 * four are plain values with no range checks.
 */
namespace MIROLIX.IO.Core
{
    //set of properties setting the row limits for populating a data set
    public class MIROLIX_SyncProcessLimit
    {
        #region members
        private int m_nProfileId = -1;
        private int m_nProcessId = -1;
        #endregion

        /// <summary>
        /// Both default to -1, the same value the id fields use before they are set.
        /// </summary>
        private int m_nStartRow = -1;
	    private int m_nLimit = -1;

	#region ctor
	public MIROLIX_SyncProcessLimit() { }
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

	public int StartRow
	{
		set { m_nStartRow = value; }
		get { return m_nStartRow; }
	}

	public int Limit
	{
		set { m_nLimit = value; }
		get { return m_nLimit; }
	}

	#endregion


    }
}
