/*
 * Writes as null; the shared Missing instance is returned for absent keys and out-of-range
 * indexes.
 */
using System.Text;

namespace SimpleJSON.Ymoney
{
    public class JSONNull : JSONNode
    {
        public static readonly JSONNull Missing = new JSONNull();

        public override string Value
        {
            get { return ""; }
        }

        public override void WriteTo(StringBuilder sb)
        {
            sb.Append("null");
        }
    }
}
