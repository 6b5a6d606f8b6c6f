/*
 * Carries an alert type, an untyped result object and a process id from the code raising an event
 * to its handlers; the constructor sets all three and the properties only read them.
 */
using MIROLIX.Data.Constants;
using MIROLIX.Data.Core;
using System;
using System.Security.Claims;

namespace MIROLIX.Data.Constants
{
    public class MIROLIX_DataSet_EventArgs : EventArgs
    {
        eMIROLIX_AlertType m_eEventType;
        int m_nProcessId;
        private object m_pResult;
        public eMIROLIX_AlertType EventType { get { return m_eEventType; } }
        public int ProcessId { get { return m_nProcessId; } }
        public object Result { get { return m_pResult; } }

        /// <summary>
        /// The result is stored as given, so a handler must know which type to cast it to from the
        /// event type.
        /// </summary>
        public MIROLIX_DataSet_EventArgs(eMIROLIX_AlertType eType, object pResult, int nProcId)
        {
            m_eEventType = eType;
            m_pResult = pResult;
            m_nProcessId = nProcId;
        }
    }
}
