using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MIROLIX.Net;

namespace MIROLIX.Data
{
    /// <summary>
    /// The report file and the rows to merge into it.
    /// </summary>
    public class MIROLIX_ReportFormat
    {
        public string ReportFilename { get; set; } = "";
        public DataTable DataToPrint { get; set; }
    }

    /// <summary>
    /// Merges the rows of a report format into its report file and hands the text to the sender.
    /// The report file is text divided into sections by marker lines such as [PageHeader]; text
    /// before any marker belongs to RecordBody. {DB:ColumnName} is replaced by that column's value
    /// of the current row; in header and footer sections by the first row's value, or by nothing
    /// when there are no rows.
    /// </summary>
    public class MIROLIX_Printer
    {
        #region Properties

        public IPTS_Endpoint Sender { get; set; }
        public MIROLIX_ReportFormat ReportFormat { get { return m_pReportFormat; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the report file, merges the rows into it and sends the result.
        /// </summary>
        /// <returns>The sender's result.</returns>
        public bool doPrint()
        {
            Dictionary<eMIROLIX_ReportProcessingState, string> aSections = readSections(File.ReadAllText(m_pReportFormat.ReportFilename));
            DataTable dtData = m_pReportFormat.DataToPrint;
            DataRow drFirst = (dtData != null && dtData.Rows.Count > 0) ? dtData.Rows[0] : null;

            StringBuilder sbOutput = new StringBuilder();
            sbOutput.Append(mergeRow(aSections[eMIROLIX_ReportProcessingState.FormatHeader], drFirst));
            sbOutput.Append(mergeRow(aSections[eMIROLIX_ReportProcessingState.PageHeader], drFirst));
            if (dtData != null)
            {
                foreach (DataRow drRow in dtData.Rows)
                {
                    sbOutput.Append(mergeRow(aSections[eMIROLIX_ReportProcessingState.RecordBegin], drRow));
                    sbOutput.Append(mergeRow(aSections[eMIROLIX_ReportProcessingState.RecordBody], drRow));
                    sbOutput.Append(mergeRow(aSections[eMIROLIX_ReportProcessingState.RecordEnd], drRow));
                }
            }
            sbOutput.Append(mergeRow(aSections[eMIROLIX_ReportProcessingState.PageFooter], drFirst));
            sbOutput.Append(mergeRow(aSections[eMIROLIX_ReportProcessingState.FormatFooter], drFirst));

            return Sender.send(sbOutput.ToString());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Splits the report text at its marker lines; the marker lines themselves are dropped.
        /// </summary>
        private static Dictionary<eMIROLIX_ReportProcessingState, string> readSections(string sReport)
        {
            Dictionary<eMIROLIX_ReportProcessingState, string> aSections = new Dictionary<eMIROLIX_ReportProcessingState, string>();
            for (eMIROLIX_ReportProcessingState eState = eMIROLIX_ReportProcessingState.FormatHeader;
                 eState <= eMIROLIX_ReportProcessingState.FormatFooter; eState++)
            {
                aSections[eState] = "";
            }

            eMIROLIX_ReportProcessingState eCurrent = eMIROLIX_ReportProcessingState.RecordBody;
            int nStart = 0;
            foreach (Match pMarker in m_rxSectionMarker.Matches(sReport))
            {
                aSections[eCurrent] += sReport.Substring(nStart, pMarker.Index - nStart);
                eCurrent = Enum.Parse<eMIROLIX_ReportProcessingState>(pMarker.Groups[1].Value);
                nStart = pMarker.Index + pMarker.Length;
            }
            aSections[eCurrent] += sReport.Substring(nStart);
            return aSections;
        }

        /// <summary>
        /// Replaces each {DB:ColumnName} in the text by that column's value of the row; with no row
        /// by nothing.
        /// </summary>
        private static string mergeRow(string sText, DataRow drRow)
        {
            return m_rxDBVariable.Replace(sText, pMatch => drRow == null ? "" : Convert.ToString(drRow[pMatch.Groups[1].Value]));
        }

        #endregion

        #region Member Variables

        private readonly MIROLIX_ReportFormat m_pReportFormat = new MIROLIX_ReportFormat();

        private static readonly Regex m_rxSectionMarker = new Regex(
            @"^[ \t]*\[(FormatHeader|PageHeader|RecordBegin|RecordBody|RecordEnd|PageFooter|FormatFooter)\][ \t]*(\r?\n|$)",
            RegexOptions.Multiline);

        private static readonly Regex m_rxDBVariable = new Regex(
            @"\{" + eMIROLIX_VariableType.DB.ToString() + @":([^}]+)\}");

        #endregion
    }
}
