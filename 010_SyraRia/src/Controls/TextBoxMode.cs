namespace SyraRia.Controls
{
    /// <summary>
    /// Whether a SearchTextBox is being typed into or holds an active search.
    /// </summary>
    public enum TextBoxMode
    {
        InputMode,
        SearchMode
    }
}
