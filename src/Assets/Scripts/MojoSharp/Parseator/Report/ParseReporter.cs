/*
 * Builds a ParseReport for a script in two ways. The whole script is parsed once to decide overall
 * success and to collect undeclared variable uses. Each newline-separated line is also parsed
 * alone with a fresh Parser. Before a line is parsed, it is cleaned, any variable it assigns or
 * reads through ".get" is registered as external, and half of an if/endif pair is completed so the
 * line can stand alone. Parse failures arrive as exceptions, which are caught and turned into
 * failed reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MojoSharp.Syntax;
using MojoSharp.Utils;
using Sprache;

namespace MojoSharp.Parseator.Report
{
    public class ParseReporter
    {
        private const string GetConst = ".get";
        public static ParseReport Report(string script)
        {
            var codeReport = GenerateCodeReport(script);
            // Lines are numbered from 1. An empty script still produces one line report, because
            // splitting "" yields one empty element.
            var linesReport = script.Split('\n').Select((string line, int i) => GenerateLine(line, i + 1)).ToList();
            return new ParseReport(codeReport, linesReport);
        }

        private static ParseReportCode GenerateCodeReport(string script)
        {
            var report = new ParseReportCode {Code = script};
            try
            {
                var parser = new Parser();
                // An empty script succeeds without parsing. Otherwise success needs at least one
                // parsed statement. Any exception, including one from the undeclared-variable
                // scan, marks failure and leaves UndeclaredVariables unset.
                report.Success = string.IsNullOrEmpty(script) || parser.Parse(script).Count > 0;
                report.UndeclaredVariables = GetUndeclaredVariables(script);
            }
            catch
            {
                report.Success = false;
            }
            return report;
        }

        private static ParseReportLine GenerateLine(string script, int line)
        {
            var report = new ParseReportLine {Code = script, LineNumber = line};
            try
            {
                var parser = new Parser();
                script = script.Clean();
                // The line's variable is registered first, so a name declared on another line does
                // not make this line fail. ExtractVariable returns an empty string when it finds
                // no variable.
                parser.AddVariable(ExtractVariable(script));
                script = CompleteIfs(script);
                report.Success = string.IsNullOrEmpty(script) || parser.ParseWithExternalVariables(script).Count > 0;
                // A parse that returns no statements has no column, so the marker is placed before
                // the whole line. An exception message carries a column that positions it instead.
                if (!report.Success)
                    report.CalculateErrorString(-1);
            }
            catch(Exception e)
            {
                report.CalculateErrorString(e.Message);
                report.Success = false;
            }
            return report;
        }

        private static string ExtractVariable(string script)
        {
            // For "x = 5", the tokens are ["x","=","5"] and "x" is returned. Only " = " with
            // spaces qualifies, so "x=5" yields an empty string.
            if(!script.Contains(" = ") && !script.Contains(GetConst))
                return string.Empty;

            var aux = script.Split(' ');
            for (int i = 0; i < aux.Length; i++)
            {
                if(aux[i] == "=")
                    return aux[i - 1];
                if (aux[i].Contains(GetConst))
                {
                    // The variable is the identifier right before ".get" (the token may be "Class.Method(x.get)").
                    var head = aux[i].Substring(0, aux[i].IndexOf(GetConst));
                    var start = head.Length;
                    while (start > 0 && char.IsLetterOrDigit(head[start - 1])) start--;
                    // For "Foo.Bar(count.get)", head is "Foo.Bar(count". The loop walks back over
                    // letters and digits and returns "count".
                    return head.Substring(start);
                }
            }

            return string.Empty;
        }

        private static string CompleteIfs(string script)
        {
            // "\bif\b" does not match inside "endif", so a lone "endif" line falls through to the
            // next check. There it gets a dummy "if(true) " prefix.
            if (Regex.IsMatch(script, @"\bif\b") && !script.Contains("endif"))
                return script + " endif";
            if (script.StartsWith("endif"))
                return "if(true) " + script;
            return script;
        }


        private static List<UndeclaredVarReport> GetUndeclaredVariables(string script)
        {

            var declaredVariables = FindDeclaredVariables(script);
            return FindUndeclaredVariables(script, declaredVariables);
        }

        private static List<string> FindDeclaredVariables(string script)
        {
            var declaredVariables = new List<string>();
            // Declarations are collected from the whole script before any use is checked. A use
            // therefore counts as declared even when its declaration comes on a later line.
            var lines = script.Split('\n').Select(l => l.Clean());

            foreach (var line in lines)
            {
                VariableSyntax declarationSyntax;
                try
                {
                    // Sprache's Parse throws when the line does not match. A non-declaration line
                    // is skipped through the empty catch, and each line is tried against both
                    // grammars.
                    declarationSyntax = new Parser().VariableDeclaration.Parse(line);
                    declaredVariables.Add(declarationSyntax.VariableName);
                }
                catch
                {
                }
                try
                {
                    declarationSyntax = new Parser().GlobalVariableDeclaration.Parse(line);
                    declaredVariables.Add(declarationSyntax.VariableName);
                }
                catch
                {
                }
            }

            return declaredVariables;
        }

        private static List<UndeclaredVarReport> 
            FindUndeclaredVariables(string script, List<string> declaredVariables)
        {
            var undeclaredVariables = new List<UndeclaredVarReport>();

            // The stored line number is i + 1, matching the 1-based numbering of the line reports.
            // One line can add two entries, one from the get grammar and one from the set grammar.
            // A name is reported again on every line where it appears.
            var lines = script.Split('\n').Select(l => l.Clean()).ToList();
            int i = 0;
            while (i < lines.Count)
            {
                VariableSyntax getSyntax;
                try
                {
                    getSyntax = new Parser().VariableGetUndeclaredVar.Parse(lines[i]);
                    if(!declaredVariables.Contains(getSyntax.VariableName))
                        undeclaredVariables.Add(new UndeclaredVarReport(getSyntax.VariableName, i + 1));
                }
                catch{}

                VariableSetSyntax setSyntax;
                try
                {
                    setSyntax = new Parser().VariableSetUndeclaredVar.Parse(lines[i]);
                    if (!declaredVariables.Contains(setSyntax.VariableName))
                        undeclaredVariables.Add(new UndeclaredVarReport(setSyntax.VariableName, i + 1));
                }
                catch { }

                i++;
            }

            return undeclaredVariables;
        }
    }
}
