namespace ObteMex.Markdown
{
    /// <summary>
    /// Markdown element builder representing unordered list secondary markdown element
    /// </summary>
    public class UnorderedListSecondaryMarkdownElement : MarkdownElement
    {
        /// <summary>
        /// Adds nothing to the base element; the text goes to the base constructor as given.
        /// </summary>
        public UnorderedListSecondaryMarkdownElement(string text)
            : base(text)
        {
        }
    }
}
