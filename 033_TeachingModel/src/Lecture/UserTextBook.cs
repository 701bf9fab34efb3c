/*
 * Records a user's textbook choice per course. CatalogId may be null, and the nested Textbook
 * carries its own VersionId, separate from the record's.
 */
namespace Teaching.Model.Lecture
{
    public class UserTextBook
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int CourseId { get; set; }
        public int TextbookId { get; set; }
        public int? CatalogId { get; set; }
        public int VersionId { get; set; }
        public string LastUsed { get; set; }
        public string CreatedTime { get; set; }

        public Textbook Textbook { get; set; }
    }

	public class Textbook
	{
		public int VersionId { get; set; }
	}
}
