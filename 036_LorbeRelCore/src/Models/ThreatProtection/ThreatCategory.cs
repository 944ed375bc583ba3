namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// A protection category the user can turn on or off, with its display texts.
    /// </summary>
    public class ThreatCategory
    {
        public int Id { get; set; }
        public BlockableCategory Category { get; set; }
        public BlockableCategoryArea CategoryArea { get; set; }
        public string Title { get; set; }
        public string TitleSettings { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public bool CanBeEnabled { get; set; }
    }
}
