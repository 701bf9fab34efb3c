/*
 * Generic pair of an id of any type T with a display name, creatable empty or filled at once.
 */
namespace JalleRen.Model
{
    /// <summary>
    /// Id,Name 通用
    /// </summary>
    public class IdAndName<T>
    {
        public T Id { get; set; }

        public string Name { get; set; }

        public IdAndName()
        {
        }

        public IdAndName(T id,string name)
        {
            Id = id;
            Name = name;
        }
    }

}
