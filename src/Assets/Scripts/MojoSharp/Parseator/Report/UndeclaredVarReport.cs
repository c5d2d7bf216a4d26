/*
 * Records one variable use with no matching declaration: its name and its 1-based script line. It
 * prints as "Line N: name".
 */
namespace MojoSharp.Parseator.Report
{
    public class UndeclaredVarReport
    {
        public string VariableName { get; private set; }
        public int LineNumber { get; private set; }

        public UndeclaredVarReport(string variableName, int lineNumber)
        {
            VariableName = variableName;
            LineNumber = lineNumber;
        }

        public override string ToString()
        {
            return $"Line {LineNumber}: {VariableName}";
        }
    }
}
