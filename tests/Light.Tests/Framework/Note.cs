/*
 * Defines a test entity with two mapped, searchable and sortable fields and two validation rules,
 * used to check error text, search fields and order fields.
 */
using System.ComponentModel;
using Castle.ActiveRecord;
using Light.Framework.Model;
using Light.Utility;

namespace Light.Tests.Framework
{
    /// <summary>An entity of the caller's assembly, mapped at start-up, with rules, search and order fields.</summary>
    [ActiveRecord("TestNotes"), Traceable("笔记"), ImportField("笔记"), DisplayName("笔记")]
    public class Note : Entity
    {
        /// <summary>
        /// Title is first among search fields but second among order fields, because of its
        /// Sortable Index.
        /// </summary>
        [Property, Searchable("标题", DisplayIndex = 1), Sortable("标题", Index = 2), ImportField("标题*"), DisplayName("标题")]
        public string Title { get; set; }

        [Property, Searchable("数量", DisplayIndex = 2), Sortable("数量", Index = 1), ImportField("数量"), DisplayName("数量")]
        public int Amount { get; set; }

        protected override void ValidateRules()
        {
            // Rules are added in this order, and their messages appear in the same order in the
            // error text.
            AddValidateRules(!string.IsNullOrEmpty(Title), "标题不能为空");
            AddValidateRules(Amount >= 0, "数量不能为负");
        }

        public override string ToString()
        {
            return Title;
        }
    }
}
