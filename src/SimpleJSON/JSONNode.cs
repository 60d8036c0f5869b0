/*
 * Base of the JSON tree. Every accessor has a harmless default (the Missing node, an empty string,
 * a zero count, empty sequences) that subclasses override where they hold data, so lookups can be
 * chained without null checks. Serialization appends through WriteTo on one shared StringBuilder,
 * with ToString as the entry point and WriteString as the common escaper for keys and string
 * values.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON.Ymoney
{
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            get { return JSONNull.Missing; }
        }

        public virtual JSONNode this[int index]
        {
            get { return JSONNull.Missing; }
        }

        public virtual string Value
        {
            get { return ""; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual IEnumerable<string> Keys
        {
            get { yield break; }
        }

        /// <summary>
        /// Gives null when the node is not an array.
        /// </summary>
        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            yield break;
        }

        public abstract void WriteTo(StringBuilder sb);

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        /// <summary>
        /// A null reference converts to null, but a missing key gives JSONNull.Missing, which
        /// converts to an empty string.
        /// </summary>
        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }

        protected static void WriteString(StringBuilder sb, string text)
        {
            sb.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
