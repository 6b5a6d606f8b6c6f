using System;

namespace MIROLIX.Helpers.Core
{
    /// <summary>
	/// Enables or disables a given value in an enumeration
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
    public class MIROLIX_EnumEnabledAttribute : Attribute
    {
        private bool m_bEnabled = true;
        public bool Enabled { get { return m_bEnabled; } }
        /// <summary>
        /// Enabled defaults to true, but the constructor always requires an explicit value.
        /// </summary>
        public MIROLIX_EnumEnabledAttribute(bool bEnabled)
        {
            m_bEnabled = bEnabled;
        }
    }
}
