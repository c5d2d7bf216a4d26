/*
 * Holds the code-wide parse result: the source text, a success flag that stays false until set,
 * and the undeclared variables found.
 */
using System.Collections.Generic;

namespace MojoSharp.Parseator.Report
{
    public class ParseReportCode
    {
        public string Code { get; set; }
        public bool Success { get; set; }
        public List<UndeclaredVarReport> UndeclaredVariables
        {
            get { return undeclaredVariables; }
            // Assigning copies the given list, so later changes to the caller's list are not seen;
            // assigning null throws.
            set { undeclaredVariables = new List<UndeclaredVarReport>(value); }
        }

        private List<UndeclaredVarReport> undeclaredVariables = new List<UndeclaredVarReport>();

        public ParseReportCode()
        {
            Code = "";
            Success = false;
        }

    }
}
