namespace GraphicStatics3D
{
    /// <summary>
    /// Gives the text shown for a parameter's name and description.
    /// </summary>
    static class Y
    {
        public static string Text(string text)
        {
            return text;
        }
    }
}
