namespace RalriTix.Models
{
    /// <summary>
    /// Item of the template's item pages.
    /// </summary>
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
