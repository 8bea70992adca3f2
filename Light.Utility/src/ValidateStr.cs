/*
 * Collects the user-facing validation and prompt messages shown by the application's forms as
 * string constants grouped by screen region. There is no logic here: callers reference the
 * constants directly. Because they are const, their text is copied into each calling assembly when
 * it is compiled, so a changed message only shows up after those callers are rebuilt.
 */
namespace Light.Utility
{
    /// <summary>
    /// Holds only public const strings, so the class needs no instance and has no state. Some
    /// messages end with a full-width exclamation mark and others have no closing punctuation. Each
    /// message must be copied exactly as written where text is compared or matched. Region titles
    /// are grouping labels only; they have no effect on the code and do not always match the
    /// message below them.
    /// </summary>
    public class ValidateStr
    {

        #region 添加合同(合同正文模板)
        /// <summary>
        /// 合同模板名称错误提示信息
        /// </summary>
        public const string Template_Tips = "请输入合同模板名称！";
        #endregion
        #region 国家、地区
        /// <summary>
        /// 身份证号码格式不正确
        /// </summary>
        public const string Error_IDCardNo = "身份证号码格式不正确！";
        /// <summary>
        /// 手机号码格式不正确
        /// </summary>
        public const string Error_MobilePhone = "手机号码格式不正确！";
        /// <summary>
        /// 电话格式不正确
        /// </summary>
        public const string Error_TelPhone = "电话号码格式不正确！";
        /// <summary>
        /// 传真格式不正确
        /// </summary>
        public const string Error_Fax = "传真号码格式不正确！";
        #endregion

        #region 报价单
        /// <summary>
        /// 价格格式不正确
        /// </summary>
        public const string Error_Price = "价格格式不正确！";
        #endregion

        #region 收付款通知单
        /// <summary>
        /// 金额格式不正确
        /// </summary>
        public const string Error_Money = "金额格式不正确！";
        #endregion

        #region 交接单
        /// <summary>
        /// 邮箱格式不正确
        /// </summary>
        public const string Error_Email = "邮箱格式不正确！";
        #endregion

        #region 公司信息/像生信息
        /// <summary>
        /// 网址格式不正确
        /// </summary>
        public const string Error_URL = "网址格式不正确！";
        #endregion

        #region 询价单
        /// <summary>
        /// 请输入正确的数量
        /// </summary>
        public const string Error_Number = "请输入正确的数量！";
        #endregion
        /// <summary>
        /// 邮政编码格式不正确
        /// </summary>
        public const string Error_PostCode = "邮政编码格式不正确";

        #region 汇率维护
        /// <summary>
        /// 提示单张图片不得大于1M
        /// </summary>
        public const string Image_OverSize = "单张图片大小不得超过1MB";
        #endregion

        #region 汇率维护
        /// <summary>
        /// 汇率输入错误提示信息
        /// </summary>
        public const string Error_CurrencyRate = "汇率输入不正确!请输入大于0的数。";
        #endregion
        /// <summary>
        /// MSN格式不正确
        /// </summary>
        public const string Error_MSN = "MSN格式不正确";

        #region 产品维护
        /// <summary>
        /// 折扣提示信息
        /// </summary>
        public const string Error_Discount = "折扣输入错误!请输入大于0小于等于100的数。";
        /// <summary>
        /// 类型名称不正确
        /// </summary>
        public const string Error_TypeName = "请选择一个已存在的分类名";
        /// <summary>
        /// 品牌名称不正确
        /// </summary>
        public const string Error_Brand = "请选择一个已存在的品牌";
        /// <summary>
        /// 产地名称不正确
        /// </summary>
        public const string Error_ProductArea = "请选择一个已存在的产地";
        /// <summary>
        /// 计量单位不正确
        /// </summary>
        public const string Error_CountUnit = "请选择一个已存在的计量单位";
        /// <summary>
        /// 名称不能为空
        /// </summary>
        public const string Null_Name = "名称不能为空";
        #endregion

    }
}
