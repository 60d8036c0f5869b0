/// <summary>
/// Turns each literal backslash-n pair and every '#' into a line break, then trims; null or empty
/// text is returned as is.
/// </summary>
public static class TextFormatting
{
    public static string FormatGameText(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        return text.Replace("\\n", "\n").Replace('#', '\n').Trim();
    }
}
