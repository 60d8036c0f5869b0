/*
 * Parses JSON text into a tree of JSONNode values by recursive descent. Parse starts ParseValue at
 * position 0, and every helper shares that position by ref: each one consumes its token and leaves
 * the position just past it. ParseValue picks a reader from the first non-whitespace character.
 * Objects and arrays call ParseValue again for each member, so nesting is handled by recursion.
 * Syntax errors are thrown as FormatException, and most messages carry the position. Parse also
 * rejects anything except whitespace after the top-level value.
 */
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON.Ymoney
{
    public static class JSON
    {
        /// <summary>
        /// Accepts exactly one top-level value of any kind. For example, "  42 " gives a
        /// JSONNumber. "1 2" throws "unexpected text at 2", because the number stops before the
        /// space and the whitespace skip stops at the 2.
        /// </summary>
        public static JSONNode Parse(string text)
        {
            int pos = 0;
            JSONNode node = ParseValue(text, ref pos);
            SkipWhitespace(text, ref pos);
            if (pos != text.Length)
                throw new FormatException("JSON: unexpected text at " + pos);
            return node;
        }

        private static JSONNode ParseValue(string text, ref int pos)
        {
            SkipWhitespace(text, ref pos);
            if (pos >= text.Length)
                throw new FormatException("JSON: unexpected end");
            // The choice rests on this one character. Anything not matched goes to ParseNumber:
            // digits and signs, but also stray characters such as 'x' or ']'. ParseNumber then
            // reports them as a bad value.
            char c = text[pos];
            switch (c)
            {
                case '{':
                    return ParseObject(text, ref pos);
                case '[':
                    return ParseArray(text, ref pos);
                case '"':
                    return new JSONString(ParseString(text, ref pos));
                case 't':
                    Expect(text, ref pos, "true");
                    return new JSONBool(true);
                case 'f':
                    Expect(text, ref pos, "false");
                    return new JSONBool(false);
                case 'n':
                    Expect(text, ref pos, "null");
                    return new JSONNull();
                default:
                    return ParseNumber(text, ref pos);
            }
        }

        /// <summary>
        /// Called with pos on '{', which the first pos++ skips. The empty object is handled before
        /// the loop, so the loop can demand a quoted key first; a trailing comma, as in {"a":1,},
        /// fails with "key expected".
        /// </summary>
        private static JSONObject ParseObject(string text, ref int pos)
        {
            JSONObject result = new JSONObject();
            pos++;
            SkipWhitespace(text, ref pos);
            if (pos < text.Length && text[pos] == '}')
            {
                pos++;
                return result;
            }
            while (true)
            {
                SkipWhitespace(text, ref pos);
                if (pos >= text.Length || text[pos] != '"')
                    throw new FormatException("JSON: key expected at " + pos);
                string key = ParseString(text, ref pos);
                SkipWhitespace(text, ref pos);
                Expect(text, ref pos, ":");
                // Repeated keys are not checked here; each one is passed to Add in text order.
                result.Add(key, ParseValue(text, ref pos));
                SkipWhitespace(text, ref pos);
                if (pos < text.Length && text[pos] == ',')
                {
                    pos++;
                    continue;
                }
                // Anything other than ',' or '}' after a member fails in Expect, including the end
                // of the text.
                Expect(text, ref pos, "}");
                return result;
            }
        }

        /// <summary>
        /// Same shape as ParseObject. A trailing comma, as in [1,], sends ']' to ParseValue, which
        /// fails in ParseNumber as a bad value.
        /// </summary>
        private static JSONArray ParseArray(string text, ref int pos)
        {
            JSONArray result = new JSONArray();
            pos++;
            SkipWhitespace(text, ref pos);
            if (pos < text.Length && text[pos] == ']')
            {
                pos++;
                return result;
            }
            while (true)
            {
                result.Add(ParseValue(text, ref pos));
                SkipWhitespace(text, ref pos);
                if (pos < text.Length && text[pos] == ',')
                {
                    pos++;
                    continue;
                }
                Expect(text, ref pos, "]");
                return result;
            }
        }

        /// <summary>
        /// Called with pos on the opening quote, it returns the unescaped content and leaves pos
        /// after the closing quote. Unescaped characters, control characters included, are copied
        /// unchanged.
        /// </summary>
        private static string ParseString(string text, ref int pos)
        {
            StringBuilder sb = new StringBuilder();
            pos++;
            while (pos < text.Length)
            {
                char c = text[pos++];
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                // A backslash as the last character ends the loop, so it is reported as an
                // unterminated string.
                if (pos >= text.Length)
                    break;
                char escaped = text[pos++];
                switch (escaped)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > text.Length)
                            throw new FormatException("JSON: bad \\u escape at " + pos);
                        sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    // An unknown escape keeps only the escaped character, so \" \\ \/ give " \ /
                    // and \q gives q.
                    default: sb.Append(escaped); break;
                }
            }
            throw new FormatException("JSON: unterminated string");
        }

        /// <summary>
        /// Takes the longest run of characters from "+-0123456789.eE" and only checks that
        /// double.TryParse, with the invariant culture, accepts it. The raw text, not a double,
        /// goes into JSONNumber. So "+1" and "1." pass, while "-" and "1e" fail.
        /// </summary>
        private static JSONNumber ParseNumber(string text, ref int pos)
        {
            int start = pos;
            while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
                pos++;
            string number = text.Substring(start, pos - start);
            double unused;
            if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out unused))
                throw new FormatException("JSON: bad value at " + start);
            return new JSONNumber(number);
        }

        /// <summary>
        /// Compares the token ordinally against the text at pos. Near the end of the text, the
        /// shorter remainder simply compares unequal, and pos moves only on a match.
        /// </summary>
        private static void Expect(string text, ref int pos, string token)
        {
            if (string.CompareOrdinal(text, pos, token, 0, token.Length) != 0)
                throw new FormatException("JSON: '" + token + "' expected at " + pos);
            pos += token.Length;
        }

        /// <summary>
        /// char.IsWhiteSpace also skips Unicode spaces beyond JSON's four whitespace characters.
        /// </summary>
        private static void SkipWhitespace(string text, ref int pos)
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                pos++;
        }
    }
}
