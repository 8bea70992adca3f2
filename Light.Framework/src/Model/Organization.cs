/*
 * Defines an organization entity persisted through Castle ActiveRecord, with billing,
 * message-balance and address fields plus two derived display strings. It also defines a search
 * builder that turns keyword fields, explicit expressions and a date range into NHibernate
 * criteria. SearchArgs collects field/value pairs through its indexer or constructors, and extra
 * expressions through Add. ToCriterion or ToDetachedCriteria then fold the fields first, then the
 * expressions, then the date range, into one criterion. ConvertExpression records the first
 * segment of any dotted property name in the shared alias list, which ToDetachedCriteria later
 * turns into CreateAlias calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Castle.ActiveRecord;
using Light.Utility;
using NHibernate.Criterion;

namespace Light.Framework.Model
{
    /// <summary>
    /// 机构信息
    /// </summary>
    [Serializable]
    [DisplayName("客户机构")]
    [ActiveRecord]
    [Traceable]
    public class Organization : Entity
    {
        private string _name;
        private string _fullName;
        private string _address;
        private string _delegate;
        private string _phone;
        private bool _isSystem;
        private DateTime _datePaid;
        private DateTime _dateExpire;
        private decimal _amount;
        private int _msgBalanceCount;//自动短信余额
        private string _province;
        private string _city;
        private string _district;
        private bool _isFree;
        /// <summary>
        /// 机构名称
        /// </summary>
        [Property("FName")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 机构全称
        /// </summary>
        [Property]
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }

        /// <summary>
        /// 机构地址
        /// </summary>
        [Property]
        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        /// <summary>
        /// 机构法人
        /// </summary>
        [Property]
        public string Delegate
        {
            get { return _delegate; }
            set { _delegate = value; }
        }

        /// <summary>
        /// 联系电话
        /// </summary>
        [Property]
        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        /// <summary>
        /// 是否用户自用
        /// </summary>
        [Property]
        public bool IsSystem
        {
            get { return _isSystem; }
            set { _isSystem = value; }
        }

        /// <summary>
        /// 最近充值日期
        /// </summary>
        [Property]
        public DateTime TimePaid
        {
            get { return _datePaid; }
            set { _datePaid = value; }
        }

        /// <summary>
        ///  有效期至
        /// </summary>
        [Property]
        public DateTime TimeExpire
        {
            get { return _dateExpire; }
            set { _dateExpire = value; }
        }

        /// <summary>
        /// 有效期显示
        /// </summary>
        public string TimeExpireDesc
        {
            get
            {
                // IsFree is tested first. Otherwise, an expiry earlier than 50 years from now
                // shows both dates as yyyy-MM-dd, and an expiry such as DateTime.MaxValue falls
                // through to the permanent text.
                string t = string.Empty;
                if (IsFree)
                {
                    t = "免费使用版";
                }
                else if (TimeExpire < DateTime.Now.AddYears(50))
                {
                    t = string.Format("最近充值日期：{0} 有效期至{1}", TimePaid.ToString("yyyy-MM-dd"), TimeExpire.ToString("yyyy-MM-dd"));
                }
                else
                {
                    t = "永久使用版";
                }
                return t;
            }
        }

        /// <summary>
        /// 机构版本
        /// </summary>
        public string VersionDesc
        {
            get
            {
                string t = string.Empty;
                // Uses the same free flag and 50-year test as TimeExpireDesc, so the prefix always
                // pairs with the matching description; change both together.
                if (!IsFree && TimeExpire < DateTime.Now.AddYears(50))
                {
                    t = "系统提示：";
                }
                else
                {
                    t = "当前版本：";
                }
                return t;
            }
        }

        /// <summary>
        /// 账户余额
        /// </summary>
        [Property]
        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        /// <summary>
        /// 短信账户余额
        /// </summary>
        [Property]
        public int MessageBalance
        {
            get { return _msgBalanceCount; }
            set { _msgBalanceCount = value; }
        }

        /// <summary>
        /// 机构地址省份
        /// </summary>
        [Property]
        public string Province
        {
            get { return _province; }
            set { _province = value; }
        }
        /// <summary>
        /// 机构地址城市
        /// </summary>
        [Property]
        public string City
        {
            get { return _city; }
            set { _city = value; }
        }
        /// <summary>
        /// 机构地址区
        /// </summary>
        [Property]
        public string District
        {
            get { return _district; }
            set { _district = value; }
        }

        /// <summary>
        /// 是否免费使用版本
        /// </summary>
        [Property]
        public bool IsFree
        {
            get { return _isFree; }
            set { _isFree = value; }
        }
        
        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            // A persisted (non-new) organization compares by ID against any Organization. A new
            // one falls back to base.Equals.
            bool flag = false;
            if (obj != null && obj is Organization && !IsNew)
            {
                flag = this.ID == (obj as Organization).ID;
            }
            else
            {
                flag = base.Equals(obj);
            }
            return flag;
            
        }

        public override int GetHashCode()
        {
            // Delegates to the base hash rather than to ID.
            return base.GetHashCode();
        }
    }

    public class SearchArgs
    {
        private DateTime _startDate;
        private DateTime _endDate;
        /// <summary>
        /// Defaults to Or, so keyword fields added through the constructors match when any one
        /// field matches.
        /// </summary>
        private SearchLogic logic = SearchLogic.Or;

        private Dictionary<string, object> fields = new Dictionary<string, object>();
        private List<SearchExpression> expressions = new List<SearchExpression>();

        private DetachedCriteria dc = null;
        private List<string> alias = new List<string>();

        public SearchArgs() { }
        public SearchArgs(string keyword, List<string> searchFields)
        {
            // Puts the same keyword under each listed property name. A null or empty keyword
            // leaves the fields empty, so the criteria do not filter on keywords. A null list with
            // a non-empty keyword throws in the foreach.
            if (!string.IsNullOrEmpty(keyword))
            {
                foreach (string s in searchFields)
                {
                    this[s] = keyword;
                }
            }
        }
        public SearchArgs(string keyword, Dictionary<string,string> searchFields)
        {
            if (!string.IsNullOrEmpty(keyword))
            {
                foreach (string s in searchFields.Keys)
                {
                    // The dictionary's values are the property names used; its keys only drive the
                    // loop.
                    this[searchFields[s]] = keyword;
                }
            }
        }

        public object this[string name]
        {
            get
            {
                // A missing name yields string.Empty instead of throwing, and ToCriterion treats
                // that the same as an unset field.
                if (fields.Keys.Contains(name)) return fields[name];
                else return string.Empty;
            }
            set
            {
                // Setting an existing name overwrites it, so each property holds at most one
                // keyword value.
                if (fields.Keys.Contains(name))
                    fields[name] = value;
                else
                    fields.Add(name, value);
            }
        }
        
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        public SearchLogic Logic
        {
            get { return logic; }
            set { logic = value; }
        }

        public void Add(SearchLogic logic, string field, object value)
        {
            // Each explicit expression keeps its own logic, unlike indexer fields, which all use
            // Logic. Its value is not wrapped in % signs.
            SearchExpression se = new SearchExpression(logic, field, value);
            expressions.Add(se);
        }

        /// <summary>
        /// 转换查询条件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public ICriterion ToCriterion<T>()
        {
            ICriterion criterion = null;
            object val = null;
            string prop = string.Empty;
            // Example with Logic Or and fields Name="abc" and Phone="abc": the result is
            // Or(Like(Name,"%abc%"), Like(Phone,"%abc%")).
            foreach (string key in fields.Keys)
            {
                prop = key;
                val = fields[key];

                if (val == null || string.IsNullOrEmpty(val.ToString()))
                {
                    continue;
                }
                // When ReflectionHelper.TryChangeType reports failure for this property of T, the
                // field is dropped. val is passed by ref so it can be replaced before use.
                if (!ReflectionHelper.TryChangeType<T>(prop, ref val))
                {
                    continue;
                }

                if (val.GetType() == typeof(string))
                {
                    // Only string values get % on both sides, making the Like a contains match.
                    val = "%" + val + "%";
                }
                SearchExpression se = new SearchExpression(this.logic, prop, val);
                criterion = ConvertExpression(criterion, se);
            }

            foreach (SearchExpression se in expressions)
            {
                criterion = ConvertExpression(criterion, se);
            }
            // The range applies only when both dates differ from default(DateTime). It is always
            // ANDed on TimeUpdated, whatever Logic is.
            if (StartDate != new DateTime() && EndDate != new DateTime())
            {
                if (criterion == null)
                    criterion = Restrictions.Between("TimeUpdated", StartDate, EndDate);
                else
                    criterion = Restrictions.And(criterion, Restrictions.Between("TimeUpdated", StartDate, EndDate));
            }
            return criterion;
        }

        /// <summary>
        /// 转换查询条件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public DetachedCriteria ToDetachedCriteria<T>()
        {
            // dc is rebuilt on every call. The alias list is a field, though, so aliases gathered
            // by earlier calls remain and are created again.
            dc = DetachedCriteria.For<T>();
            ICriterion criterion = null;
            object val = null;
            string prop = string.Empty;
            bool isAlias;
            foreach (string key in fields.Keys)
            {
                prop = key;
                val = fields[key];

                if (val == null || string.IsNullOrEmpty(val.ToString()))
                {
                    continue;
                }
                isAlias = key.Contains(".");

                // Dotted keys are kept even when conversion fails, because they name a property on
                // an associated entity rather than on T.
                if (!ReflectionHelper.TryChangeType<T>(prop, ref val) && !isAlias)
                {
                    continue;
                }

                if (val.GetType() == typeof(string))
                {
                    val = "%" + val + "%";
                }
                SearchExpression se = new SearchExpression(this.logic, prop, val);
                criterion = ConvertExpression(criterion, se);
            }

            foreach (SearchExpression se in expressions)
            {
                criterion = ConvertExpression(criterion, se);
            }
            // Runs after folding because ConvertExpression fills the alias list while folding.
            // Each alias is named after its path, so "Dept.Name" resolves through alias "Dept".
            if (alias.Count > 0)
            {
                foreach (string item in alias)
                    dc.CreateAlias(item, item);
            }
            if (StartDate != new DateTime() && EndDate != new DateTime())
            {
                if (criterion == null)
                    criterion = Restrictions.Between("TimeUpdated", StartDate, EndDate);
                else
                    criterion = Restrictions.And(criterion, Restrictions.Between("TimeUpdated", StartDate, EndDate));
            }
            // With no fields, expressions or range, the criteria come back unfiltered.
            if (criterion != null)
            {
                dc.Add(criterion);
            }
            return dc;
        }

        /// <summary>
        /// Builds one restriction for the expression and joins it to the running criterion. A null
        /// running criterion simply takes the new restriction.
        /// </summary>
        private ICriterion ConvertExpression(ICriterion criterion, SearchExpression expresson)
        {
            object obj = expresson.PropertyValue;
            string prop = expresson.PropertyName;
            bool isAlias = prop.Contains(".");//是否外键

            if (isAlias)
            {
                // Only the first segment is aliased, so "A.B.C" registers just "A".
                string[] s = prop.Split('.');
                string p1 = s[0];

                if (!alias.Contains(p1))
                {
                    alias.Add(p1);
                }
            }

            // A null value, possible only through Add, throws here. BaseType equals ValueType for
            // structs such as int, but not for enums (whose base is Enum) or strings, and those
            // keep Like.
            bool isValueType = obj.GetType().BaseType == typeof(System.ValueType);
            bool isDateTime = obj.IsDateTime();

            ICriterion cri = Restrictions.Like(prop, obj);
            // Struct values use Eq, so a numeric field matches exactly instead of through Like.
            cri = isValueType ? Restrictions.Eq(prop, obj) : cri;
            if (isDateTime)
            {
                // When the IsDateTime helper reports true, the match becomes a Between over the
                // day bounds from GetStartOfDay and GetEndOfDay. This overrides the Eq chosen
                // above.
                cri = Restrictions.Between(prop, obj.ToDateTime().GetStartOfDay(), obj.ToDateTime().GetEndOfDay());
            }
            if (criterion == null)
            {
                criterion = cri;
            }
            else
            {
                // The new expression's logic joins it to everything folded so far, nesting left:
                // a, b, c with Or then And gives And(Or(a, b), c).
                if (expresson.Logic == SearchLogic.And)
                    criterion = Restrictions.And(criterion, cri);
                else
                    criterion = Restrictions.Or(criterion, cri);
            }
            return criterion;
        }

        /// <summary>
        /// Plain holder pairing a logic with a property name and value, consumed only by
        /// ConvertExpression.
        /// </summary>
        private class SearchExpression
        {
            public SearchExpression(SearchLogic logic, string propertyName, object propertyValue)
            {
                Logic = logic;
                PropertyName = propertyName;
                PropertyValue = propertyValue;
            }
            private SearchLogic logic;
            public SearchLogic Logic
            {
                get { return logic; }
                set { logic = value; }
            }
            private string propertyName;
            public string PropertyName
            {
                get { return propertyName; }
                set { propertyName = value; }
            }
            private object propertyValue;
            public object PropertyValue
            {
                get { return propertyValue; }
                set { propertyValue = value; }
            }
        }
    }
}
