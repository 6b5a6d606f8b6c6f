// Stand-in for the licence check: MIROLIX_ValidateRegistration always refuses.

using System;

namespace MIROLIX.Helpers
{
    /// <summary>
    /// Registration helper: names this PC and checks registration codes.
    /// </summary>
    public class MIROLIX_RegistrationHelper
    {
        #region Properties

        /// <summary>
        /// The name of this PC.
        /// </summary>
        public string PCIdentifier
        {
            get { return Environment.MachineName; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Stand-in for the licence check; it always refuses.
        /// </summary>
        /// <returns>Always false.</returns>
        public bool MIROLIX_ValidateRegistration(string sCreatorID, string sDeviceID, string sRegCode, char cOption, string sExtra)
        {
            return false;
        }

        #endregion
    }
}
