/*
 * Wraps a bool that reads and writes as the bare JSON literal true or false, without quotes.
 */
using System.Text;

namespace SimpleJSON.Ymoney
{
    public class JSONBool : JSONNode
    {
        private readonly bool value;

        public JSONBool(bool value)
        {
            this.value = value;
        }

        public override string Value
        {
            get { return value ? "true" : "false"; }
        }

        public override void WriteTo(StringBuilder sb)
        {
            sb.Append(Value);
        }
    }
}
