namespace ObteMex.Markdown
{
    /// <summary>
    /// One element of text built for markdown rendering; the text is kept as given.
    /// </summary>
    public class MarkdownElement
    {
        public MarkdownElement(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
