/*
 * Pairs a code-wide parse report with per-line reports and flattens them into a list of ParseError
 * objects.
 */
using System.Collections.Generic;
using System.Linq;

namespace MojoSharp.Parseator.Report
{
    public class ParseReport
    {
        public ParseReportCode CodeReport { get; private set; }
        public List<ParseReportLine> LinesReport { get; private set; }

        public ParseReport(ParseReportCode codeReport, List<ParseReportLine> linesReport)
        {
            CodeReport = codeReport;
            LinesReport = new List<ParseReportLine>(linesReport);
        }

        /// <summary>
        /// The undeclared-variables error, if there is one, comes first, followed by one error per
        /// unsuccessful line in stored order; an empty result means no errors were recorded.
        /// </summary>
        public List<ParseError> GetAllErrors()
        {
            var ret = new List<ParseError>();
            if (CodeReport.UndeclaredVariables.Any())
                ret.Add(new ParseError(CodeReport));
            foreach (var parseReportLine in LinesReport)
            {
                if (!parseReportLine.Success)
                    ret.Add(new ParseError(parseReportLine));
            }
            return ret;
        }

    }
}
