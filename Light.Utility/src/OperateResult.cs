namespace Light.Utility
{
    /// <summary>
    /// 操作结果
    /// </summary>
    public class OperateResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSucced { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string Message { get; set; }
    }

    /// <summary>
    /// 操作类型
    /// </summary>
    public enum OperateType
    {
        Create,
        Update,
        Delete
    }
}
