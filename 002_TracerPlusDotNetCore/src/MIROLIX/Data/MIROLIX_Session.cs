using System.Collections.Generic;
using MIROLIX.Data.Core;

namespace MIROLIX.Data
{
    /// <summary>
    /// A session's setup: its index, its fields and whether it runs live against a sync host.
    /// </summary>
    public class MIROLIX_Session
    {
        private List<MIROLIX_Field> m_aFields = new List<MIROLIX_Field>();

        public int SessionIndex { get; set; }
        public bool IsLive { get; set; }
        public int HostId { get; set; } = -1;
        public int LiveProfileId { get; set; } = -1;
        public List<MIROLIX_Field> Fields { get { return m_aFields; } }

        public void addField(MIROLIX_Field pField)
        {
            m_aFields.Add(pField);
        }

        /// <summary>
        /// Returns the first field with the given index, or null when none has it.
        /// </summary>
        public MIROLIX_Field getFieldByFieldIndex(int nFieldIndex)
        {
            foreach (MIROLIX_Field pField in m_aFields)
            {
                if (pField.FieldIndex == nFieldIndex)
                {
                    return pField;
                }
            }
            return null;
        }
    }
}
