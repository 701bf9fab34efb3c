namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 知识点
    /// </summary>
    public class KnowledgePoint : IdAndName<string>
    {
    }
}
