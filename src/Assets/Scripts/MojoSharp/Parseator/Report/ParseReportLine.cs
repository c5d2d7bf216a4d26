/*
 * Holds one script line's parse result and, on failure, builds an error string by inserting
 * "[*Error*]" into the line's code. The marker goes at the column named in the parser message, or
 * before the whole line when no column is known.
 */
using System;

namespace MojoSharp.Parseator.Report
{
    public class ParseReportLine
    {
        public string Code { get; set; }
        public int LineNumber { get; set; }
        public bool Success { get; set; }
        public string ErrorString { get; private set; }

        public override string ToString()
        {
            return $"{LineNumber}. {(Success ? Code : ErrorString)}";
        }

        public void CalculateErrorString(string message)
        {
            var auxSplit = message.Replace(')', ' ').Split(' ');
            for (int i = 0; i < auxSplit.Length; i++)
            {
                if (auxSplit[i] != "Column") continue;
                CalculateErrorString(int.Parse(auxSplit[i + 1]));
                break;
            }
        }

        public void CalculateErrorString(int aproxPosition)
        {
            // Positions are 1-based. For Code "abcdef" and 3, this gives "ab[*Error*]cdef". For
            // -1, it gives "[*Error*]abcdef". If the message has no "Column" token, ErrorString
            // keeps its previous value.
            ErrorString = (aproxPosition > 0 ? Code.Substring(0, Math.Min(aproxPosition - 1, Code.Length)) : string.Empty) 
                + "[*Error*]" + 
                (aproxPosition < 0 ? Code : (aproxPosition < Code.Length ? Code.Substring(aproxPosition - 1) : string.Empty));
        }
    }
}
