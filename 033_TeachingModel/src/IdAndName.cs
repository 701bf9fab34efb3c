/*
 * Generic pair that ties an identifier of any type to a display name, set either through the
 * constructor or through the properties.
 */
namespace Teaching.Model
{
    public class IdAndName<T>
    {
        public IdAndName()
        { }
        public IdAndName(T id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        public T Id { get; set; }

        public string Name { get; set; }
    }
}
