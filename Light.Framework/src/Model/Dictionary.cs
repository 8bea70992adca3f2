namespace Light.Framework.Model
{
    using System.Collections.Generic;
    using global::Castle.ActiveRecord;
    using System.ComponentModel;
    using Light.Utility;
    using NHibernate.Criterion;

    [ActiveRecord("Dictionary")]
    [DisplayName("角色")]
    public class Dictionary
    {
        private string code;
        private string name;
        private string displayIndex;

        /// <summary>
        /// Code is the primary key, so each entry is identified by it.
        /// </summary>
        [PrimaryKey]
        public string Code
        {
            get { return code; }
            set { this.code = value; }
        }

        [Property]
        public string Name
        {
            get { return name; }
            set { this.name = value; }
        }

        [Property]
        public string DisplayIndex
        {
            get { return displayIndex; }
            set { displayIndex = value; }
        }

        /// <summary>
        /// Entries are equal when their Codes match, whatever Name or DisplayIndex hold, and equal
        /// entries share the Code's hash code. Passing null or a non-Dictionary throws instead of
        /// returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            Dictionary equalObj = (Dictionary)obj;
            return this.Code == equalObj.Code;
        }

        public override int GetHashCode()
        {
            return Code == null ? 0 : Code.GetHashCode();
        }
    }
}
