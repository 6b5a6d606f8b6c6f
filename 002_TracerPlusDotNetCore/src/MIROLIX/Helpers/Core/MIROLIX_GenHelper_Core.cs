using System;
using System.IO;

namespace MIROLIX.Helpers.Core
{
    public static class MIROLIX_GenHelper_Core
    {
        /// <summary>
        /// Parses the text as a member of the enum type, ignoring case; null or unknown text gives
        /// the default.
        /// </summary>
        public static object StringAsEnum(string sValue, Type tEnum, object pDefault)
        {
            if (sValue != null && Enum.TryParse(tEnum, sValue, true, out object pResult) && Enum.IsDefined(tEnum, pResult))
            {
                return pResult;
            }
            return pDefault;
        }

        /// <summary>
        /// "true"/"false" in any case, or a number (non-zero is true); anything else gives the default.
        /// </summary>
        public static bool StringToBool(string sValue, bool bDefault)
        {
            if (bool.TryParse(sValue, out bool bResult))
            {
                return bResult;
            }
            if (int.TryParse(sValue, out int nResult))
            {
                return nResult != 0;
            }
            return bDefault;
        }

        public static string MakeDirEndInSlash(string sDir)
        {
            sDir = sDir ?? "";
            if (!sDir.EndsWith(Path.DirectorySeparatorChar.ToString()) && !sDir.EndsWith("/"))
            {
                sDir += Path.DirectorySeparatorChar;
            }
            return sDir;
        }
    }
}
