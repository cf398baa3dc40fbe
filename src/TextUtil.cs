public static class TextUtil
{
    /// <summary>
    /// True for null as well as for "".
    /// </summary>
    public static bool Empty(string text)
    {
        return string.IsNullOrEmpty(text);
    }
}
