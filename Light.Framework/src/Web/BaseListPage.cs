/*
 * Base page for list and detail screens that work on one entity type through a component. It
 * classifies the current request from query-string keys: uid gives create or update by its numeric
 * sign, and delete and detail flags give the other request types. Model lazily supplies an empty
 * entity, so page code can read it before anything is loaded.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Light.Utility;
using Light.Framework.Contract;
using Light.Framework.Model;

namespace Light.Framework.Web
{
    internal class BaseListPage<T,ITComponent> : BasePage<T,ITComponent>
         where T : class, IEntity, new()
         where ITComponent : IComponent<T>
    {
         #region 局部成员
        /// <summary>
        /// Query-string key names; only whether the value is non-empty matters, not what the value
        /// is.
        /// </summary>
        private const string DETAIL = "detail";
        private const string DELETE = "delete";

        /// <summary>
        /// 项目全局变量,来自QueryString
        /// </summary>
        private const string ITEM_ID = "uid";
        #endregion

                 /// <summary>
        /// 页面处理当前业务实体
        /// 对应于 页面页切换状态中的 _model 变量
        /// </summary>
        public virtual T Model
        {
            get
            {//init instance
                // A first read, or a read after setting null, creates and keeps a fresh new T, so
                // the getter does not return null.
                if (this._model == null)
                {
                    _model = new T();
                    return _model;
                }

                return _model;
            }
            set { this._model = value; }
        }

        /// <summary>
        /// 判断页面请求的类型是否为删除请求，其请求包含：
        /// <table>
        ///     <tr>
        ///         <td>?uid=1&amp;delete=true</td>
        ///     </tr>
        /// </table>
        /// </summary>
        protected virtual bool IsDeleteRequest
        {
            // Any non-empty value counts, so delete=false is also treated as a delete request.
            get { return !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request.QueryString[DELETE]); }
        }
        protected virtual bool IsDetailRequest
        {
            get { return !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request.QueryString[DETAIL]); }
        }
        /// <summary>
        /// 是否为添加请求
        /// 2011-1-8添加判断uid是否为空的判断
        /// </summary>
        protected virtual bool IsCreateRequest
        {
            get
            {
                // With no uid, neither create nor update is reported. Convert.ToInt32 throws
                // FormatException for non-numeric text such as "abc".
                string uid = Request.QueryString[ITEM_ID];
                if (string.IsNullOrEmpty(uid)) return false;
                // uid=0 or uid=-1 marks a create request.
                return Convert.ToInt32(uid) <= 0;
            }
        }
        /// <summary>
        /// 是修改请求
        /// 2011-1-8添加判断uid是否为空的判断
        /// </summary>
        protected virtual bool IsUpdateRequest
        {
            get
            {
                string uid = Request.QueryString[ITEM_ID];
                if (string.IsNullOrEmpty(uid))
                {
                    return false;
                }
                // uid=3 marks an update; together with IsCreateRequest, a numeric uid gives
                // exactly one of the two.
                return Convert.ToInt32(uid) > 0;
            }
        }
        /// <summary>
        /// 判断页面请求类型是否包含特定的查询字符串
        /// </summary>
        /// <param name="queryString">查询字符串</param>
        /// <returns></returns>
        protected bool IsRequest(string queryString)
        {
            // General form of the delete and detail checks, for any query-string key.
            return !String.IsNullOrEmpty(Request.QueryString[queryString]);
        }

        private T _model = default(T);

        public BaseListPage()
        {
        }

    }
}
