namespace Albelio.Core.Domain.Helpers
{
    /// <summary>
    /// An item of a page of looks: a look of a project (our services) or of a collection (the lookbook)
    /// </summary>
    public class Item
    {
        public int Id { get; set; }
        public int CollectionId { get; set; }
        public int ProjectId { get; set; }
        public int Category { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Body { get; set; }
        public string ImageUrl { get; set; }
        public int PictureId { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public string MetaKeywords { get; set; }
        public string SystemName { get; set; }
        public bool isSelected { get; set; }
        public int LookNumber { get; set; }
    }
}
