using System.Collections.Generic;
using MojoSharp.Parseator.Report;
using Xunit;

namespace Program.Tests
{
    public class MojoSharpReportTests
    {
        [Fact]
        public void ReportListsFailedLinesWithTheErrorMarkedAtItsColumn()
        {
            var bad = new ParseReportLine { Code = "a = b +", LineNumber = 3, Success = false };
            bad.CalculateErrorString("unexpected end (Line 1, Column 6)");
            var report = new ParseReport(new ParseReportCode(), new List<ParseReportLine>
            {
                new ParseReportLine { Code = "x = 1", LineNumber = 2, Success = true }, bad
            });

            var errors = report.GetAllErrors();

            Assert.Single(errors);
            Assert.Equal("Error at line 3: a = b[*Error*] +", errors[0].ToString());
        }

        // A variable whose name holds "if" is no if statement: its lines are reported as correct.
        [Fact]
        public void ReportFindsNoErrorInLinesOfAVariableNamedWithIf()
        {
            var report = ParseReporter.Report("gvar lifeTime.\n lifeTime = 3");

            Assert.Empty(report.GetAllErrors());
        }
    }
}
