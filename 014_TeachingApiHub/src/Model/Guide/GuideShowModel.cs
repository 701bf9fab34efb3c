/*
 * Carries a single flag telling whether a guide should be displayed.
 */
namespace Teaching.ApiHub.Model.Guide
{
    public class GuideShowModel
    {
        public bool Display { get; set; }
    }
}
