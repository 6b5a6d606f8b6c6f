/*
 * Base for enum-like classes: each instance holds an integer key, an XML name and a display value,
 * and adds itself to a list kept per subclass so the values can be listed or looked up by key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MIROLIX.Helpers
{
	public abstract class MIROLIX_Enum_Base<T> where T : MIROLIX_Enum_Base<T>
	{
		private readonly int m_nKey;
		private readonly string m_sXmlName;
		protected string m_sValue;
		/// <summary>
		/// Static, so each closed type T gets its own list, kept in construction order.
		/// </summary>
		protected static List<T> enumValues = new List<T>();

		public int Key { get { return m_nKey; } }
		public string Value { get { return m_sValue; } set { m_sValue = value; } }
		public string XmlName { get { return m_sXmlName; } }

		public MIROLIX_Enum_Base(int nKey, string sXmlName, string sValue)
		{
			m_nKey = nKey;
			m_sXmlName = sXmlName;
			m_sValue = sValue;
			enumValues.Add((T)this);
		}

		public static ReadOnlyCollection<T> GetBaseValues()
		{
			return enumValues.AsReadOnly();
		}

		/// <summary>
		/// Linear scan: with duplicate keys the first registered instance wins, and an unknown key
		/// returns null.
		/// </summary>
		protected static T GetBaseByKey(int key)
		{
			foreach (T item in enumValues)
				if (item.m_nKey == key) return item;

			return null;
		}

		public override string ToString()
		{
			return m_sValue;
		}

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
