/*
 * Builds a session from a configuration array read by position. Entry 0 gives the index, entry 1
 * gives live settings held as text, and entry 2 gives the fields, each added in order.
 */
using MIROLIX.Data.Core;

namespace TracerPlus_DotNetCore.TPCore
{
    public class MIROLIX_Session_Core : MIROLIX.Data.MIROLIX_Session
    {
        public void fromJSON(SessionJSON[] pSessionCfgArray)
        {
            SessionIndex = pSessionCfgArray[0].sessionindex;
            // These parses throw on null or malformed text.
            IsLive = bool.Parse(pSessionCfgArray[1].tpclive.enabled);
            HostId = int.Parse(pSessionCfgArray[1].tpclive.hostid);
            LiveProfileId = int.Parse(pSessionCfgArray[1].tpclive.profileid);
            for (int i=0, ct=pSessionCfgArray[2].fields.Length; i<ct; i++)
            {
                MIROLIX_Field_Core _field = new MIROLIX_Field_Core();
                _field.fromJSON(pSessionCfgArray[2].fields[i]);
                addField(_field);
            }
        }

    }
}
