/*
 * Keeps a number as its raw text, which Value returns and WriteTo writes unchanged, with no
 * parsing or reformatting.
 */
using System.Text;

namespace SimpleJSON.Ymoney
{
    public class JSONNumber : JSONNode
    {
        private readonly string text;

        public JSONNumber(string text)
        {
            this.text = text;
        }

        public override string Value
        {
            get { return text; }
        }

        public override void WriteTo(StringBuilder sb)
        {
            sb.Append(text);
        }
    }
}
