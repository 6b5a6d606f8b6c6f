/*
 * Reads typed attribute values from XML nodes, and opens and closes indented UTF-8 XML files. The
 * writer returned by createAndStartXMLFile_MIROLIX must later be passed to
 * endAndCloseXMLFile_MIROLIX, which closes the document and releases the file.
 */
using System;
using System.Text;
using System.Xml;

namespace MIROLIX.Helpers.Core
{
    public static class MIROLIX_XmlHelper
    {
        public static string AttributeAsString(XmlNode pNode, string sAttribute, string sDefault)
        {
            // A null node, a node without attributes and a missing attribute all give the default.
            XmlAttribute pAttrib = pNode?.Attributes?[sAttribute];
            return pAttrib != null ? pAttrib.Value : sDefault;
        }

        public static object AttributeAsEnum(XmlNode pNode, string sAttribute, Type tEnum, object pDefault)
        {
            // Passing null as the inner default lets a missing attribute reach StringAsEnum's
            // default.
            return MIROLIX_GenHelper_Core.StringAsEnum(AttributeAsString(pNode, sAttribute, null), tEnum, pDefault);
        }

        /// <summary>
        /// Creates the file, indented UTF-8, and writes the XML declaration.
        /// </summary>
        public static XmlTextWriter createAndStartXMLFile_MIROLIX(string sFileWithPath)
        {
            XmlTextWriter xWr = new XmlTextWriter(sFileWithPath, Encoding.UTF8);
            xWr.Formatting = Formatting.Indented;
            xWr.WriteStartDocument();
            return xWr;
        }

        public static void endAndCloseXMLFile_MIROLIX(XmlTextWriter xWr)
        {
            xWr.WriteEndDocument();
            xWr.Flush();
            xWr.Close();
        }
    }
}
