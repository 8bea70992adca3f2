namespace Light.Framework.Model
{
    /// <summary>
    /// 查询条件之间的逻辑关系
    /// </summary>
    public enum SearchLogic
    {
        And,
        Or
    }
}
