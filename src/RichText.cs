/*
 * Wraps text in Unity rich-text tags.
 */
public class RichText
{
    public static string FontSize(string text, int size)
    {
        return string.Format("<size={0}>{1}</size>", size, text);
    }

    public static string RedColor(string text)
    {
        return string.Format("<color=#ff0000>{0}</color>", text);
    }
}
