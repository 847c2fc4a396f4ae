// Part of the stand-in for the Google Drive v3 client (Google.Apis.Drive.v3): evaluates a files
// list query ("q") on an item's metadata. It knows the forms the chooser sends: terms joined by
// and/or with parentheses; 'id' in parents; name and mimeType with =, != or contains; trashed with
// = or != (nothing in the local folder is trashed). Strings are in single quotes, \ escapes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DriveFile = Google.Apis.Drive.v3.Data.File;

namespace Google.Apis.Drive.v3
{
    internal class Query
    {
        private readonly List<string> tokens;
        private int next;

        private Query(string q)
        {
            tokens = Tokens(q);
        }

        /// <summary>The test that an item must pass to be listed; no query lets everything pass.</summary>
        public static Func<DriveFile, bool> Parse(string q)
        {
            if (string.IsNullOrWhiteSpace(q))
                return file => true;
            var query = new Query(q);
            var test = query.Or();
            if (query.next < query.tokens.Count)
                throw new FormatException($"Invalid query '{q}' at '{query.tokens[query.next]}'.");
            return test;
        }

        private Func<DriveFile, bool> Or()
        {
            var test = And();
            while (Accept("or"))
            {
                var left = test;
                var right = And();
                test = file => left(file) || right(file);
            }
            return test;
        }

        private Func<DriveFile, bool> And()
        {
            var test = Term();
            while (Accept("and"))
            {
                var left = test;
                var right = Term();
                test = file => left(file) && right(file);
            }
            return test;
        }

        private Func<DriveFile, bool> Term()
        {
            if (Accept("("))
            {
                var inner = Or();
                Expect(")");
                return inner;
            }
            var first = Take();
            if (IsString(first))
            {
                // 'id' in parents
                Expect("in");
                Expect("parents");
                var id = first.Substring(1);
                return file => file.Parents != null && file.Parents.Contains(id);
            }
            var op = Take().ToLowerInvariant();
            var value = Take();
            switch (first)
            {
                case "name":
                    return Compare(file => file.Name, op, StringValue(value));
                case "mimeType":
                    return Compare(file => file.MimeType, op, StringValue(value));
                case "trashed":
                    if (value != "true" && value != "false")
                        throw new FormatException($"Invalid value {value} for trashed.");
                    var trashed = value == "true";
                    if (op == "=")
                        return file => IsTrashed(file) == trashed;
                    if (op == "!=")
                        return file => IsTrashed(file) != trashed;
                    break;
                default:
                    // An unknown field or operator throws FormatException here, while the Drive
                    // service rejects a query it cannot read with an HTTP 400 error, which the
                    // client raises as GoogleApiException.
                    throw new FormatException($"Unsupported query field '{first}'.");
            }
            throw new FormatException($"Unsupported operator '{op}' for {first}.");
        }

        private static Func<DriveFile, bool> Compare(Func<DriveFile, string> field, string op, string value)
        {
            switch (op)
            {
                case "=":
                    return file => field(file) == value;
                case "!=":
                    return file => field(file) != value;
                case "contains":
                    return file => field(file) != null && field(file).IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
            }
            throw new FormatException($"Unsupported operator '{op}'.");
        }

        /// <summary>The local folder has no trash.</summary>
        private static bool IsTrashed(DriveFile file)
        {
            // This stub reports every item as not trashed, so "trashed = false" passes everything
            // and "trashed = true" passes nothing; the Drive service checks each file's real trash
            // state instead.
            return false;
        }

        private static bool IsString(string token)
        {
            return token.StartsWith("'");
        }

        private static string StringValue(string token)
        {
            if (!IsString(token))
                throw new FormatException($"Expected a quoted string, found {token}.");
            return token.Substring(1);
        }

        private bool Accept(string word)
        {
            if (next < tokens.Count && !IsString(tokens[next]) && string.Equals(tokens[next], word, StringComparison.OrdinalIgnoreCase))
            {
                next++;
                return true;
            }
            return false;
        }

        private void Expect(string word)
        {
            if (!Accept(word))
                throw new FormatException($"Expected '{word}' in the query.");
        }

        private string Take()
        {
            if (next >= tokens.Count)
                throw new FormatException("The query ends too early.");
            return tokens[next++];
        }

        /// <summary>Splits the query into words, operators, parentheses and strings; a string
        /// token keeps its opening quote to tell it from a word.</summary>
        private static List<string> Tokens(string q)
        {
            var tokens = new List<string>();
            var i = 0;
            while (i < q.Length)
            {
                var c = q[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '\'')
                {
                    var text = new StringBuilder("'");
                    for (i++; i < q.Length && q[i] != '\''; i++)
                        text.Append(q[i] == '\\' && i + 1 < q.Length ? q[++i] : q[i]);
                    if (i++ >= q.Length)
                        throw new FormatException($"Unclosed string in query '{q}'.");
                    tokens.Add(text.ToString());
                }
                else if (c == '(' || c == ')')
                {
                    tokens.Add(c.ToString());
                    i++;
                }
                else
                {
                    var start = i;
                    var isOperator = "=!<>".IndexOf(c) >= 0;
                    while (i < q.Length && !char.IsWhiteSpace(q[i]) && "()'".IndexOf(q[i]) < 0 && ("=!<>".IndexOf(q[i]) >= 0) == isOperator)
                        i++;
                    tokens.Add(q.Substring(start, i - start));
                }
            }
            return tokens;
        }
    }
}
