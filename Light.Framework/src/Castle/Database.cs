namespace Light.Framework.Castle
{
    /// <summary>
    /// 数据库类型，名称与配置 DbType 一致
    /// </summary>
    public enum Database
    {
        Firebird,
        Oracle,
        MySQL,
        SqlServer,
        OleDb
    }
}
