/*
 * Knowledge point stored as an id-and-name pair whose identifier is a string.
 */
namespace Teaching.Model.Testing
{
    public class KnowledgePoint : IdAndName<string>
    {
    }
}
