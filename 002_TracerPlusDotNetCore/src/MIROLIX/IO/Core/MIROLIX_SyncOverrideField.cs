/*
 * Ties one field to a sync profile and a sync process; both ids stay at -1 until they are set.
 */
using MIROLIX.Data.Core;

namespace MIROLIX.IO.Core
{
	public class MIROLIX_SyncOverrideField
	{
		#region members
		private int m_nSyncProfileId = -1;
		private int m_nSyncProcessId = -1;
		private MIROLIX_Field m_pField;
		#endregion

		#region ctor
		public MIROLIX_SyncOverrideField() { }
		#endregion

		#region properties
		public int SyncProfileId
		{
			set { m_nSyncProfileId = value; }
			get { return m_nSyncProfileId; }
		}

		public int SyncProcessId
		{
			set { m_nSyncProcessId = value; }
			get { return m_nSyncProcessId; }
		}

		public MIROLIX_Field SyncField
		{
			set { m_pField = value; }
			// Created on first read, so this getter never returns null, even after null has been
			// assigned.
			get
			{
				if (m_pField == null)
				{
					m_pField = new MIROLIX_Field();
				}
				return m_pField;
			}
		}
		#endregion
	}

}
