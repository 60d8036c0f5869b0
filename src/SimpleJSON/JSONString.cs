/*
 * Wraps text that Value returns raw and that WriteTo writes quoted and escaped through the shared
 * WriteString helper.
 */
using System.Text;

namespace SimpleJSON.Ymoney
{
    public class JSONString : JSONNode
    {
        private readonly string value;

        public JSONString(string value)
        {
            this.value = value;
        }

        public override string Value
        {
            get { return value; }
        }

        public override void WriteTo(StringBuilder sb)
        {
            WriteString(sb, value);
        }
    }
}
