/*
 * Stores members as an ordered list of key/value pairs, so output keeps insertion order and key
 * lookups are linear scans. Add replaces the value of an existing key in place, so keys stay
 * unique. Missing keys and bad indexes give JSONNull.Missing rather than throwing.
 */
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON.Ymoney
{
    public class JSONObject : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNode this[string key]
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> item in items)
                {
                    if (item.Key == key)
                        return item.Value;
                }
                return JSONNull.Missing;
            }
        }

        /// <summary>
        /// Reads members by position; for example, index 0 is the first key added, whatever its
        /// name.
        /// </summary>
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index].Value : JSONNull.Missing; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override IEnumerable<string> Keys
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> item in items)
                    yield return item.Key;
            }
        }

        public void Add(string key, JSONNode value)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Replacing keeps the pair at slot i, so a key that is added again does not move
                // to the end.
                if (items[i].Key == key)
                {
                    items[i] = new KeyValuePair<string, JSONNode>(key, value);
                    return;
                }
            }
            items.Add(new KeyValuePair<string, JSONNode>(key, value));
        }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                // Keys are escaped exactly like string values, and each value then writes itself
                // recursively.
                WriteString(sb, items[i].Key);
                sb.Append(':');
                items[i].Value.WriteTo(sb);
            }
            sb.Append('}');
        }
    }
}
