/*
 * Base for class-based enumerations: every instance registers itself on construction, so the
 * values are listed and looked up by key. Each value has an integer key, an XML name and a display
 * string.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace MIROLIX.Helpers
{
    public abstract class MIROLIX_Enum_Base<T> where T : MIROLIX_Enum_Base<T>
    {
        private readonly int m_nKey;
        private readonly string m_sXmlName;
        protected string m_sValue;

        public int Key { get { return m_nKey; } }
        public string Value
        {
            get { return m_sValue; }
            set { m_sValue = value; }
        }
        public string XmlName { get { return m_sXmlName; } }

        /// <summary>
        /// Static fields of a generic type exist once per T, so each derived enumeration keeps its
        /// own list.
        /// </summary>
        protected static List<T> enumValues = new List<T>();

        public MIROLIX_Enum_Base(int nKey, string sXmlName, string sValue)
        {
            m_nKey = nKey;
            m_sXmlName = sXmlName;
            m_sValue = sValue;
            // Every constructed instance is appended in order, and duplicate keys are not
            // rejected.
            enumValues.Add((T)this);
        }

        public static ReadOnlyCollection<T> GetBaseValues()
        {
            return enumValues.AsReadOnly();
        }

        protected static T GetBaseByKey(int key)
        {
            // Linear scan returns the first instance with a matching key, or null when none
            // matches.
            foreach (var Base in enumValues)
            {
                if (Base.m_nKey == key)
                {
                    return Base;
                }
            }
            return null;
        }

        public override string ToString()
        {
            return m_sValue;
        }

		/// <summary>
		/// Hashes on the key alone, while Equals is not overridden, so equality stays by reference.
		/// </summary>
		public override int GetHashCode()
		{
			return m_nKey;
		}

        public string ToXml()
        {
            return m_sXmlName;
        }
    }
}
