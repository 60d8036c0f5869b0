/*
 * Holds child nodes in insertion order and writes them as a JSON array. Reading outside the list
 * gives the shared Missing node instead of throwing, and enumeration pairs each child with an
 * empty key, so arrays and objects can be walked the same way.
 */
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON.Ymoney
{
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            // Both index -1 and index Count give JSONNull.Missing.
            get { return index >= 0 && index < items.Count ? items[index] : JSONNull.Missing; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public void Add(JSONNode value)
        {
            items.Add(value);
        }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            // Array items have no keys, so each pair carries an empty string.
            foreach (JSONNode item in items)
                yield return new KeyValuePair<string, JSONNode>(string.Empty, item);
        }

        public override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                items[i].WriteTo(sb);
            }
            sb.Append(']');
        }
    }
}
