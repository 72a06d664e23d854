using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace FenleLio.Math
{
    /// <summary>
    /// Evaluates estimating expressions: numbers, the context's variables (with members reached by
    /// dots, as in concept.Mass), + - * / % and ** (or ^), parentheses and the functions of
    /// System.Math by name (sqrt, min, max, abs, sin, ...). An empty expression gives zero.
    /// </summary>
    public class Estimator : IEstimator
    {
        public double Evaluate(IEstimatorContext context, string meanEstimatingExpression, string varianceEstimatingExpression, out double variance)
        {
            variance = Evaluate(context, varianceEstimatingExpression);
            return Evaluate(context, meanEstimatingExpression);
        }

        public double Evaluate(IEstimatorContext context, string meanEstimatingExpression)
        {
            // Null, empty or whitespace-only text gives zero without parsing, which is how a
            // missing variance expression yields a variance of 0.
            if (string.IsNullOrEmpty(meanEstimatingExpression) || meanEstimatingExpression.Trim().Length == 0)
                return 0.0;
            Parser parser = new Parser(context, meanEstimatingExpression);
            return ToDouble(parser.Parse());
        }

        private static double ToDouble(object value)
        {
            if (value == null)
                throw new InvalidOperationException("The expression has no value.");
            // Non-double values, such as an int property or a numeric string read with invariant
            // culture, are converted here. A type Convert cannot handle throws
            // InvalidCastException.
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Recursive descent over the expression text; values are doubles or, for variables and
        /// members, the objects themselves.
        /// </summary>
        private class Parser
        {
            private readonly IEstimatorContext _context;
            private readonly string _text;
            private int _pos;

            public Parser(IEstimatorContext context, string text)
            {
                _context = context;
                _text = text;
            }

            public object Parse()
            {
                object value = ParseSum();
                SkipSpaces();
                if (_pos < _text.Length)
                    throw Error("Unexpected '" + _text[_pos] + "'");
                return value;
            }

            private Exception Error(string message)
            {
                return new FormatException(string.Format("{0} at position {1} of \"{2}\".", message, _pos, _text));
            }

            private void SkipSpaces()
            {
                while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                    _pos++;
            }

            private bool Accept(string token)
            {
                SkipSpaces();
                // Near the end of the text the comparison takes only the characters left, so a
                // longer token never matches past the end.
                if (string.CompareOrdinal(_text, _pos, token, 0, token.Length) == 0)
                {
                    _pos += token.Length;
                    return true;
                }
                return false;
            }

            private object ParseSum()
            {
                object left = ParseProduct();
                while (true)
                {
                    if (Accept("+"))
                        left = ToDouble(left) + ToDouble(ParseProduct());
                    else if (Accept("-"))
                        left = ToDouble(left) - ToDouble(ParseProduct());
                    else
                        return left;
                }
            }

            private object ParseProduct()
            {
                object left = ParseUnary();
                while (true)
                {
                    if (Accept("*"))
                        left = ToDouble(left) * ToDouble(ParseUnary());
                    else if (Accept("/"))
                        left = ToDouble(left) / ToDouble(ParseUnary());
                    else if (Accept("%"))
                        left = ToDouble(left) % ToDouble(ParseUnary());
                    else
                        return left;
                }
            }

            private object ParseUnary()
            {
                // Unary signs nest, so "2 - -3" is 5 and "--3" is 3.
                if (Accept("-"))
                    return -ToDouble(ParseUnary());
                if (Accept("+"))
                    return ToDouble(ParseUnary());
                return ParsePower();
            }

            private object ParsePower()
            {
                // Powers are taken here, below ParseProduct, so "**" is consumed before
                // ParseProduct can read its first '*' as a multiplication. The exponent goes
                // through ParseUnary, so 2 ** -1 = 0.5.
                object left = ParsePrimary();
                // Right associative: 2 ** 3 ** 2 is 2 ** 9; binds tighter than unary minus on its
                // left, as in -2 ** 2 = -4.
                if (Accept("**") || Accept("^"))
                    return System.Math.Pow(ToDouble(left), ToDouble(ParseUnary()));
                return left;
            }

            private object ParsePrimary()
            {
                SkipSpaces();
                if (_pos >= _text.Length)
                    throw Error("Missing value");

                char c = _text[_pos];
                object value;
                if (c == '(')
                {
                    _pos++;
                    value = ParseSum();
                    if (!Accept(")"))
                        throw Error("Missing ')'");
                }
                else if (char.IsDigit(c) || c == '.')
                {
                    value = ParseNumber();
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    string name = ParseName();
                    // A name followed by '(' is always a function, even when a variable has that
                    // name. Variables come before pi and e, which match only in these two
                    // spellings.
                    if (Accept("("))
                        value = CallFunction(name, ParseArguments());
                    else if (_context != null && _context.Variables != null && _context.Variables.ContainsKey(name))
                        value = _context.GetVariable(name);
                    else if (name == "pi" || name == "PI")
                        value = System.Math.PI;
                    else if (name == "e" || name == "E")
                        value = System.Math.E;
                    else
                        throw Error("Unknown name '" + name + "'");
                }
                else
                    throw Error("Unexpected '" + c + "'");

                // Members of the value, as in concept.Mass or concept.GetMass().
                while (Accept("."))
                {
                    string member = ParseName();
                    if (Accept("("))
                        value = CallMethod(value, member, ParseArguments());
                    else
                        value = GetMember(value, member);
                }
                return value;
            }

            private double ParseNumber()
            {
                int start = _pos;
                while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.'))
                    _pos++;
                if (_pos < _text.Length && (_text[_pos] == 'e' || _text[_pos] == 'E'))
                {
                    // A trailing e without digits is left unread, so "2e" fails as "Unexpected
                    // 'e'" rather than meaning 2 * e. "1e3" is 1000 and "1e-3" is 0.001.
                    int mark = _pos;
                    _pos++;
                    if (_pos < _text.Length && (_text[_pos] == '+' || _text[_pos] == '-'))
                        _pos++;
                    if (_pos < _text.Length && char.IsDigit(_text[_pos]))
                    {
                        while (_pos < _text.Length && char.IsDigit(_text[_pos]))
                            _pos++;
                    }
                    else
                        _pos = mark;
                }
                double number;
                if (!double.TryParse(_text.Substring(start, _pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    throw Error("Bad number");
                return number;
            }

            private string ParseName()
            {
                SkipSpaces();
                int start = _pos;
                while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_'))
                    _pos++;
                if (start == _pos)
                    throw Error("Missing name");
                return _text.Substring(start, _pos - start);
            }

            private List<object> ParseArguments()
            {
                List<object> arguments = new List<object>();
                if (Accept(")"))
                    return arguments;
                do
                {
                    // Each argument keeps the type ParseSum gives it: a lone variable or member
                    // stays its own object, and only arithmetic makes it a double.
                    arguments.Add(ParseSum());
                } while (Accept(","));
                if (!Accept(")"))
                    throw Error("Missing ')'");
                return arguments;
            }

            private object CallFunction(string name, List<object> arguments)
            {
                foreach (MethodInfo method in typeof(System.Math).GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    // Names match ignoring case, and only overloads taking and returning doubles
                    // count, chosen by argument count: log(8) is the natural log, while log(8, 2)
                    // = 3.
                    if (!string.Equals(method.Name, name, StringComparison.OrdinalIgnoreCase) || parameters.Length != arguments.Count)
                        continue;
                    bool allDouble = true;
                    foreach (ParameterInfo parameter in parameters)
                        allDouble &= parameter.ParameterType == typeof(double);
                    if (!allDouble || method.ReturnType != typeof(double))
                        continue;
                    object[] values = new object[arguments.Count];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = ToDouble(arguments[i]);
                    return method.Invoke(null, values);
                }
                throw Error("Unknown function '" + name + "'");
            }

            private object GetMember(object target, string name)
            {
                if (target == null)
                    throw Error("No value to take '" + name + "' from");
                Type type = target.GetType();
                PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                // Indexers are skipped, so a property needing arguments falls through to the field
                // and interface lookups.
                if (property != null && property.GetIndexParameters().Length == 0)
                    return property.GetValue(target, null);
                FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                    return field.GetValue(target);
                // Members reached through an interface the object implements explicitly.
                foreach (Type face in type.GetInterfaces())
                {
                    property = face.GetProperty(name);
                    if (property != null && property.GetIndexParameters().Length == 0)
                        return property.GetValue(target, null);
                }
                throw Error("'" + type.Name + "' has no member '" + name + "'");
            }

            private object CallMethod(object target, string name, List<object> arguments)
            {
                if (target == null)
                    throw Error("No value to call '" + name + "' on");
                // Names match case-sensitively, unlike functions. The first public overload with
                // the right count whose arguments convert is called.
                foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    if (method.Name != name || parameters.Length != arguments.Count)
                        continue;
                    object[] values = new object[arguments.Count];
                    try
                    {
                        // Null and values already of the parameter's type pass unchanged. Others
                        // go through Convert.ChangeType, so a literal 2.5 given to an int
                        // parameter becomes 2, and 3.5 becomes 4.
                        for (int i = 0; i < values.Length; i++)
                            values[i] = (arguments[i] == null || parameters[i].ParameterType.IsInstanceOfType(arguments[i]))
                                ? arguments[i]
                                : Convert.ChangeType(arguments[i], parameters[i].ParameterType, CultureInfo.InvariantCulture);
                    }
                    catch (InvalidCastException)
                    {
                        // Only an InvalidCastException moves on to the next overload. A
                        // FormatException or OverflowException from the conversion ends the
                        // evaluation.
                        continue;
                    }
                    return method.Invoke(target, values);
                }
                throw Error("'" + target.GetType().Name + "' has no method '" + name + "'");
            }
        }
    }
}
