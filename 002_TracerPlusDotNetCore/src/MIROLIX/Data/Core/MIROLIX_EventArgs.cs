/*
 * Defines two event-argument types: one carries an alert type with an untyped result, and one
 * wraps a single field. Both store their values once in the constructor and expose them only
 * through getters.
 */
using System;

namespace MIROLIX.Data.Core
{
    public class MIROLIX_Alert_EventArgs : EventArgs
    {
        eMIROLIX_AlertType m_eEventType;
        private object m_pResult;
        public eMIROLIX_AlertType EventType { get { return m_eEventType; } }
        public object Result { get { return m_pResult; } }

        public MIROLIX_Alert_EventArgs(eMIROLIX_AlertType eType, object pResult)
        {
            m_eEventType = eType;
            m_pResult = pResult;
        }
    }
    public class MIROLIX_Field_TP_EventArgs : EventArgs
    {
        MIROLIX_Field m_pField;
        public MIROLIX_Field Field { get { return m_pField; } }

        /// <summary>
        /// The field reference is kept as passed, with no null check.
        /// </summary>
        public MIROLIX_Field_TP_EventArgs(MIROLIX_Field pField)
        {
            this.m_pField = pField;
        }
    }
}
