/// <summary>
/// Holds one item stat as an integer, with a localization key for its title and a suffix.
/// GetResultString passes the value, suffix and formatting flags to ConfigPanel.param with an empty
/// prefix, and GetTitleString returns the localized title followed by a newline.
/// </summary>
public class TovarParameter
{
    int value;
    string lang;
    string ending = "";
    bool havePlus = true;
    bool smallNumber;
    bool verySmallNumber;

    public TovarParameter(int value, string lang, string ending, bool havePlus = true, bool smallNumber = false, bool verySmallNumber = false)
    {
        this.value = value;
        this.lang = lang;
        this.ending = ending;
        this.havePlus = havePlus;
        this.smallNumber = smallNumber;
        this.verySmallNumber = verySmallNumber;
    }

    public int Value => value;

    public string GetResultString(string colored = "")
    {
        string result = "";

        ConfigPanel.param(ref result, value, "", ending, havePlus, smallNumber, verySmallNumber, colored);

        return result;
    }

    public string GetTitleString() => H_Localization.GetTextLang(lang) + "\n";
}
