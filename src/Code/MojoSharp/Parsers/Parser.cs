/*
 * Turns script text into a Script of syntax nodes using Sprache parser combinators. Each grammar
 * rule is a virtual property that builds a new parser on every access. Rules refer to one another
 * through these properties, so overriding one in a subclass changes every rule that uses it.
 * Parsing starts at EntryPoint, which repeats Blocks of Expressions and If statements. The
 * variables list is the only shared state. Variable-name rules read it, Parse clears it first, and
 * ParseWithExternalVariables keeps names registered earlier through AddVariable.
 */
using Sprache;
using System;
using System.Collections.Generic;
using System.Linq;
using MojoSharp.Common;
using MojoSharp.Syntax;
using MojoSharp.Utils;

namespace MojoSharp.Parseator
{
    public class Parser
    {
        /// <summary>
        /// Names treated as declared. In this class it changes only through Clear in Parse and Add
        /// in AddVariable. Rules read whatever it holds when they run, so it carries over between
        /// parses on the same instance.
        /// </summary>
        private readonly List<string> variables = new List<string>();

        /// <summary>
        /// Matches exactly one operator between two operands. Operands admit another operation only
        /// inside parentheses, so only "1 + 2" is taken from "1 + 2 + 3", while "(1 + 2) + 3"
        /// parses whole. Only the first from clause is built eagerly; later ones sit in lambdas,
        /// which keeps the mutual references between these properties from recursing endlessly
        /// while parsers are built.
        /// </summary>
        public virtual Parser<BinaryOperationSyntax> BinaryOperation =>
            from left in Sprache.Parse.Token(AllowedExpresionForOperator)
                from op in Sprache.Parse.Token(BinaryOperationType)
                from right in Sprache.Parse.Token(AllowedExpresionForOperator)
                select new BinaryOperationSyntax(op, left, right);

        /// <summary>
        /// Or retries the next branch from the same position and the first success wins.
        /// Two-character operators must therefore precede their one-character prefixes: "&gt;="
        /// yields GreaterEquals, whereas trying "&gt;" first would yield Greater and leave "="
        /// unread.
        /// </summary>
        public virtual Parser<BinaryOperationId> BinaryOperationType =>
            Sprache.Parse.String("==").Return(BinaryOperationId.Equal)
                .Or(Sprache.Parse.String(">=").Return(BinaryOperationId.GreaterEquals))
                .Or(Sprache.Parse.String("<=").Return(BinaryOperationId.LessEquals))
                .Or(Sprache.Parse.String(">").Return(BinaryOperationId.Greater))
                .Or(Sprache.Parse.String("<").Return(BinaryOperationId.Less))
                .Or(Sprache.Parse.String("+").Return(BinaryOperationId.Addition))
                .Or(Sprache.Parse.String("-").Return(BinaryOperationId.Substraction))
                .Or(Sprache.Parse.String("*").Return(BinaryOperationId.Multiplication))
                .Or(Sprache.Parse.String("/").Return(BinaryOperationId.Division))
                .Or(Sprache.Parse.String("and").Return(BinaryOperationId.And))
                .Or(Sprache.Parse.String("or").Return(BinaryOperationId.Or));

        /// <summary>
        /// XMany, unlike Many, fails when an expression consumes input and then fails, so a
        /// half-matched expression becomes an error instead of quietly ending the block. Zero
        /// expressions give an empty block.
        /// </summary>
        public virtual Parser<BlockSyntax> Block =>
            from value in Expression.XMany()
            select new BlockSyntax(value);

        public virtual Parser<IEnumerable<Syntax.Syntax>> EntryPoint =>
            from script in Block.Or<Syntax.Syntax>(If).XMany()
            select script;


        /// <summary>
        /// Alternatives are tried in order. ClassMethod and BinaryOperation come before Literal and
        /// VariableGet, which would otherwise match only a left operand. On "1 + 2",
        /// BinaryOperation returns the whole operation; on plain "1" it fails at the missing
        /// operator and Literal takes it. Each Named wraps the whole alternation built so far.
        /// </summary>
        public virtual Parser<ExpressionSyntax> Expression =>
             (
                 from value in ClassMethod.Named("Class Method").Or<Syntax.Syntax>(BinaryOperation).Named("Binary").Or(UnaryOperation).Named("Unary")
                    .Or(Literal).Named("Literal")
                    .Or(GlobalVariableDeclaration).Named("Global Var")
                    .Or(VariableDeclaration).Named("Var")
                    .Or(VariableSet).Named("Var Set")
                    .Or(VariableGet).Named("Var Get")
                 select new ExpressionSyntax(value)
             );

        /// <summary>
        /// The condition is a full Expression in parentheses. The block may be empty and must be
        /// closed by "endif".
        /// </summary>
        public virtual Parser<IfSyntax> If =>
            from ifText in Sprache.Parse.Token(Sprache.Parse.String("if"))
                from lPar in Sprache.Parse.Token(Sprache.Parse.Char('('))
                from cond in Expression
                from rPar in Sprache.Parse.Token(Sprache.Parse.Char(')'))
                from block in Block
                from endif in Sprache.Parse.Token(Sprache.Parse.String("endif"))
                select new IfSyntax(cond, block);

        #region Parser for Expression Term
        
        /// <summary>
        /// Booleans are tried before Text and Number; the match is rewrapped from its Token.
        /// </summary>
        public virtual Parser<LiteralSyntax> Literal =>
            from value in Boolean.Or(Text).Or(Number)
            select new LiteralSyntax(value.Token);

        public virtual Parser<LiteralSyntax> Boolean => 
            from value in True.Or(False)
            select new LiteralSyntax(value.Token);

        public virtual Parser<LiteralSyntax> True =>
            from text in Sprache.Parse.Token(Sprache.Parse.String("true")).Text()
            select new LiteralSyntax(text);

        public virtual Parser<LiteralSyntax> False =>
            from text in Sprache.Parse.Token(Sprache.Parse.String("false")).Text()
            select new LiteralSyntax(text);

        /// <summary>
        /// Joins a digit run, an optional dot and an optional second digit run. "3.14" gives "3"
        /// and "14", hence "3.14"; "3." consumes the dot but yields "3". Unlike True and False, it
        /// has no Token wrapper, so surrounding whitespace is left to callers.
        /// </summary>
        public virtual Parser<LiteralSyntax> Number =>
            from header in Sprache.Parse.Number
                from dot in Sprache.Parse.Optional(Sprache.Parse.Char('.'))
                from floating in Sprache.Parse.Optional(Sprache.Parse.Number)
                select new LiteralSyntax(header + (floating.IsDefined ? "." + floating.Get() : ""));

        /// <summary>
        /// Takes every character up to the next double quote, with no escapes, and drops the
        /// quotes. A quoted hi yields hi, and an empty pair yields an empty string.
        /// </summary>
        public virtual Parser<LiteralSyntax> Text =>
            from open in Sprache.Parse.Char('"')
                from content in Sprache.Parse.CharExcept('"').Many().Text()
                from close in Sprache.Parse.Char('"')
                select new LiteralSyntax(content);

        /// <summary>
        /// The method parser is built inside the lambda once the class name is known, so
        /// MethodFromClass checks the name against that class's own methods.
        /// </summary>
        public virtual Parser<ClassMethodSyntax> ClassMethod =>
            from cls in ClassName
                from dot in Sprache.Parse.Token(Sprache.Parse.Char('.'))
                from method in MethodFromClass(cls)
                from open in Sprache.Parse.Token(Sprache.Parse.Char('('))
                from par in Parameters
                from close in Sprache.Parse.Token(Sprache.Parse.Char(')'))
                select new ClassMethodSyntax(cls, method, par);
        
        

        /// <summary>
        /// Fails unless the identifier is listed by AvaliableClassMethods.GetAvaliableObjects(),
        /// leaving other identifiers to the alternatives after ClassMethod.
        /// </summary>
        public virtual Parser<string> ClassName => 
            Sprache.Parse.Token(Sprache.Parse.Identifier(Sprache.Parse.Letter, Sprache.Parse.LetterOrDigit)).Where(obj => AvaliableClassMethods.GetAvaliableObjects().Contains(obj));
        
        public virtual Parser<string> MethodFromClass(string cls) => 
            Sprache.Parse.Token(Sprache.Parse.Identifier(Sprache.Parse.Letter, Sprache.Parse.LetterOrDigit)).Where(method => AvaliableClassMethods.GetAvaliableMethods(cls).Contains(method));

        /// <summary>
        /// Optional makes an empty argument list such as "()" give an empty list instead of
        /// failing.
        /// </summary>
        public virtual Parser<IEnumerable<ExpressionSyntax>> Parameters =>
            from values in Sprache.Parse.DelimitedBy(AllowedParameters, Sprache.Parse.Token(Sprache.Parse.Char(',')))
                   .Optional()
            select values.GetOrElse(new List<ExpressionSyntax>());

        /// <summary>
        /// Arguments may be calls, operations, literals or variable reads, never declarations or
        /// assignments.
        /// </summary>
        public virtual Parser<ExpressionSyntax> AllowedParameters => 
            from value in ClassMethod.Or<Syntax.Syntax>(BinaryOperation).Or(UnaryOperation).Or(Literal).Or(VariableGet)
            select new ExpressionSyntax(value);
        
        #endregion
        
        #region Parser for Expression Operator
        
        public virtual Parser<UnaryOperationSyntax> UnaryOperation =>
            from operation in Sprache.Parse.Token(UnaryOperationType)
                from value in Sprache.Parse.Token(AllowedExpresionForOperator)
                select new UnaryOperationSyntax(operation, value);

        /// <summary>
        /// Operands for operators; a nested operation must be parenthesised.
        /// </summary>
        public virtual Parser<ExpressionSyntax> AllowedExpresionForOperator => 
            from value in ClassMethod.Or<Syntax.Syntax>(OperatorBetweenParenthesis).Or(Literal).Or(VariableGet)
            select new ExpressionSyntax(value);

        public virtual Parser<ExpressionSyntax> OperatorBetweenParenthesis =>
            from lPar in Sprache.Parse.Token(Sprache.Parse.Char('('))
            from op in UnaryOperation.Or<Syntax.Syntax>(BinaryOperation).Or(Literal).Or(VariableGet)
            from rPar in Sprache.Parse.Token(Sprache.Parse.Char(')'))
                select new ExpressionSyntax(op);
        
        /// <summary>
        /// "not" is the only unary operator.
        /// </summary>
        public virtual Parser<UnaryOperationId> UnaryOperationType =>
            Sprache.Parse.String("not").Return(UnaryOperationId.Not);
        
        #endregion
        #region Parser for Variables
        /// <summary>
        /// The keyword includes its trailing space, and the name must be followed by a dot. "var
        /// count." declares count, but fails if count is already in variables.
        /// </summary>
        public virtual Parser<VariableSyntax> VariableDeclaration =>
            from var in Sprache.Parse.Token(Sprache.Parse.String("var "))
            from name in DeclaringVariableName
            select new VariableSyntax(name, VariableOperationId.Declaration, this);
        
        /// <summary>
        /// Same shape as VariableDeclaration, with "gvar " as the keyword.
        /// </summary>
        public virtual Parser<VariableSyntax> GlobalVariableDeclaration =>
            from var in Sprache.Parse.Token(Sprache.Parse.String("gvar "))
            from name in DeclaringVariableName
            select new VariableSyntax(name,VariableOperationId.GlobalDeclaration, this);
        
        /// <summary>
        /// "count.get" parses only while count is in variables.
        /// </summary>
        public virtual Parser<VariableSyntax> VariableGet =>
            from name in DeclaredVariableName
                from separator in Sprache.Parse.Char('.')
                from op in Sprache.Parse.Token(Sprache.Parse.String("get"))
                select new VariableSyntax(name, VariableOperationId.Get, this);
                
        /// <summary>
        /// The right side is limited to operator operands, so a binary operation must be
        /// parenthesised.
        /// </summary>
        public virtual Parser<VariableSetSyntax> VariableSet => 
            from name in DeclaredVariableName
            from op in Sprache.Parse.Token(Sprache.Parse.Char('='))
            from right in AllowedExpresionForOperator
            select new VariableSetSyntax(name, right, this);
        
        /// <summary>
        /// Like VariableGet, but accepts any identifier without consulting variables.
        /// </summary>
        public virtual Parser<VariableSyntax> VariableGetUndeclaredVar =>
            from name in Sprache.Parse.Token(Sprache.Parse.Identifier(Sprache.Parse.Letter, Sprache.Parse.LetterOrDigit))
            from separator in Sprache.Parse.Char('.')
            from op in Sprache.Parse.Token(Sprache.Parse.String("get"))
            select new VariableSyntax(name, VariableOperationId.Get, this);
        
        /// <summary>
        /// Like VariableSet, but accepts any identifier without consulting variables.
        /// </summary>
        public virtual Parser<VariableSetSyntax> VariableSetUndeclaredVar => 
            from name in Sprache.Parse.Token(Sprache.Parse.Identifier(Sprache.Parse.Letter, Sprache.Parse.LetterOrDigit))
            from op in Sprache.Parse.Token(Sprache.Parse.Char('='))
            from right in AllowedExpresionForOperator
            select new VariableSetSyntax(name, right, this);
        
        /// <summary>
        /// The where clause runs after the dot is consumed and rejects names already in variables.
        /// </summary>
        public virtual Parser<string> DeclaringVariableName => 
            from name in Sprache.Parse.Token(Sprache.Parse.Identifier(Sprache.Parse.Letter, Sprache.Parse.LetterOrDigit))
            from separator in Sprache.Parse.Char('.')
            where !variables.Contains(name)
            select name;
        public virtual Parser<string> DeclaredVariableName => 
            Sprache.Parse.Token(Sprache.Parse.Identifier(Sprache.Parse.Letter, Sprache.Parse.LetterOrDigit)).Where(name => variables.Contains(name));
        #endregion
       

        
        /// <summary>
        /// Clearing first discards names from AddVariable or an earlier parse, so the script starts
        /// with none declared. Sprache's Parse throws ParseException when EntryPoint fails.
        /// </summary>
        public Script Parse(string script)
        {
            variables.Clear();
            script = script.Clean();
            
            return new Script(EntryPoint.Parse(script).ToList());
        }


        /// <summary>
        /// Keeps the current variables, so names added through AddVariable before this call are
        /// accepted by VariableGet and VariableSet.
        /// </summary>
        public Script ParseWithExternalVariables(string script)
        {
            script = script.Clean();

            return new Script(EntryPoint.Parse(script).ToList());
        }

        /// <summary>
        /// No duplicate check; repeated names do not change the Contains lookups.
        /// </summary>
        public void AddVariable(String variableName)
        {
            variables.Add(variableName);
        }
    }
}
