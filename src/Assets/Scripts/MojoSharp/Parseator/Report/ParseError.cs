/*
 * Turns either the code-wide undeclared-variable report or one failed line report into a single
 * error, whose ToString picks its format from ErrorLine.
 */
namespace MojoSharp.Parseator.Report
{
    public class ParseError
    {
        public int ErrorLine { get; private set; }
        public string ErrorText { get; private set; }

        public ParseError(ParseReportCode code)
        {
            ErrorLine = -1;
            ErrorText = "";
            foreach (var undeclaredVarReport in code.UndeclaredVariables)
            {
                ErrorText += undeclaredVarReport + "\n";
            }
        }

        public ParseError(ParseReportLine line)
        {
            ErrorLine = line.LineNumber;
            ErrorText = line.ErrorString;
        }

        public override string ToString()
        {
            return ErrorLine > 0 ? $"Error at line {ErrorLine}: {ErrorText}" : $"Undeclared Variables: \n" + ErrorText; 
        }
    }
}
