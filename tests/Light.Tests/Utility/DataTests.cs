/*
 * Exercises the enum, reflection, DataTable and JSON helpers against small fixture types whose
 * attributes decide the helpers' output. The Description, DisplayName, ImportField, JsonSerialize
 * and NonJsonSerialize attributes on Color3, Person and Badge supply the names that the helpers
 * look up, write as table and column headers, or emit as JSON keys. Each test builds its own
 * objects, so the tests share no state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Light.Utility;
using Xunit;

namespace Light.Tests.Utility
{
    /// <summary>
    /// The values are powers of two. Blue has no Description, so the tests show the helpers falling
    /// back to the member name, or to an empty string in GetEnumDescriptions.
    /// </summary>
    public enum Color3
    {
        [Description("红色")] Red = 1,
        [Description("绿色")] Green = 2,
        Blue = 4
    }

    /// <summary>
    /// ToDataTable names its tables from this ImportField text and ToDisplayTable from the
    /// DisplayName text. The trailing asterisk on Name's ImportField is the required column that
    /// the ConvertTo failures below depend on.
    /// </summary>
    [ImportField("人员"), DisplayName("人员表")]
    public class Person
    {
        [ImportField("姓名*"), DisplayName("姓名")]
        public string Name { get; set; }

        [ImportField("年龄"), DisplayName("年龄")]
        public int Age { get; set; }

        /// <summary>
        /// Only three properties carry ImportField, which is why GetImportFields returns exactly
        /// three entries.
        /// </summary>
        [ImportField("颜色")]
        public Color3 Color { get; set; }

        [DisplayName("在职")]
        public bool Active { get; set; }

        /// <summary>
        /// JSON output uses the key given here in place of the property name, and Secret is left
        /// out of JSON entirely.
        /// </summary>
        [JsonSerialize("nick"), Description("昵称")]
        public string Nick { get; set; }

        [NonJsonSerialize]
        public string Secret { get; set; }

        /// <summary>
        /// Boss and Staff let property paths walk into nested objects and list elements.
        /// </summary>
        public Person Boss { get; set; }

        public List<Person> Staff { get; set; }
    }

    /// <summary>
    /// Badge shares only Name and Age with Person, and its Age is read-only. Copy into it must not
    /// fail, and the test checks only that Name arrives.
    /// </summary>
    public class Badge
    {
        public string Name { get; set; }

        public int Age { get { return -1; } }
    }

    public class DataTests
    {
        [Fact]
        public void EnumHelperFindsByNameValueAndDescription()
        {
            // A lookup accepts the member name, the numeric text or the Description. The
            // Description is matched after trimming the surrounding spaces.
            Assert.Equal(Color3.Green, EnumHelper.GetEnum(typeof(Color3), "Green"));
            Assert.Equal(Color3.Green, EnumHelper.GetEnum(typeof(Color3), "2"));
            Assert.Equal(Color3.Red, EnumHelper.GetEnum(typeof(Color3), " 红色 "));
            // Text that matches none of the three returns the supplied default.
            Assert.Equal(Color3.Blue, EnumHelper.GetEnum<Color3>("无", Color3.Blue));
            Assert.Equal("绿色", EnumHelper.GetEnumDesc(Color3.Green));
            Assert.Equal("Blue", EnumHelper.GetEnumDesc(Color3.Blue));
            Dictionary<string, int> descs = EnumHelper.GetEnumDescs<Color3>();
            // Each value is keyed by its description, with the member name used for Blue.
            Assert.Equal(new Dictionary<string, int> { { "红色", 1 }, { "绿色", 2 }, { "Blue", 4 } }, descs);
            Assert.Equal(new[] { "绿色" }, EnumHelper.GetEnumDescsExcept<Color3>(Color3.Red, Color3.Blue).Keys);
            // IsDefined works on numeric text. 3 is not a member even though it equals Red|Green.
            Assert.True(EnumHelper.IsDefined<Color3>("4"));
            Assert.False(EnumHelper.IsDefined<Color3>("3"));
        }

        [Fact]
        public void ReflectionHelperReadsNamesAndSetsPaths()
        {
            Assert.Equal("人员表", ReflectionHelper.GetDisplayName<Person>());
            Assert.Equal("昵称", ReflectionHelper.GetPropertyDescription<Person>("Nick"));
            Assert.Equal("人员", ReflectionHelper.GetImportField<Person>());
            Dictionary<string, string> fields = ReflectionHelper.GetImportFields<Person>();
            Assert.Equal("姓名*", fields["Name"]);
            Assert.Equal(3, fields.Count);
            Person p = new Person();
            // p.Boss and p.Boss.Boss start as null, so setting this dotted path has to create the
            // missing intermediate objects.
            ReflectionHelper.SetPropertyValue(p, "Boss.Boss.Name", "老板");
            // Text values are converted to the property type, and an enum property also accepts
            // its Description text.
            ReflectionHelper.SetPropertyValue(p, "Age", "42");
            ReflectionHelper.SetPropertyValue(p, "Color", "绿色");
            Assert.Equal("老板", p.Boss.Boss.Name);
            Assert.Equal("老板", ReflectionHelper.GetPropertyValue(p, "Boss.Boss.Name"));
            Assert.Equal(42, p.Age);
            Assert.Equal(Color3.Green, p.Color);
            // Null resets a value-type property to its default, so Age goes from 42 to 0.
            ReflectionHelper.SetPropertyValue(p, "Age", null);
            Assert.Equal(0, p.Age);
            p.Staff = new List<Person>();
            // Staff is empty beforehand, so the indexer in the path makes the helper supply the
            // element at index 0.
            ReflectionHelper.SetPropertyValue(p, "Staff[0].Name", "员工");
            Assert.Equal("员工", ReflectionHelper.GetPropertyValue(p, "Staff[0].Name"));
            p.Age = 42;
            object value = "12";
            // The conversion happens in place through the ref argument, turning the text 12 into
            // the int 12. Text that cannot be converted returns false.
            Assert.True(ReflectionHelper.TryChangeType<Person>("Age", ref value));
            Assert.Equal(12, value);
            object bad = "x";
            Assert.False(ReflectionHelper.TryChangeType<Person>("Age", ref bad));
            Person copy = new Person();
            // Copy is shallow: the Boss reference is shared, not cloned.
            ReflectionHelper.Copy(p, copy);
            Assert.Same(p.Boss, copy.Boss);
            Assert.Equal(42, copy.Age);
            Badge badge = new Badge();
            ReflectionHelper.Copy(p, badge);
            Assert.Equal(p.Name, badge.Name);
            // Unlike GetEnumDescs, this maps a missing description to an empty string and boxes
            // the values as object.
            Assert.Equal(new Dictionary<string, object> { { "红色", 1 }, { "绿色", 2 }, { "", 4 } }, ReflectionHelper.GetEnumDescriptions<Color3>());
        }

        [Fact]
        public void DataTableHelperRoundTripsByImportNames()
        {
            // The table name starts with the class's ImportField text and an underscore. Columns
            // are headed by the properties' ImportField texts, and enum values are written as
            // their descriptions.
            DataTable table = DataTableHelper.ToDataTable(new Person { Name = "张三", Age = 30, Color = Color3.Red });
            Assert.StartsWith("人员_", table.TableName);
            Assert.Equal("红色", table.Rows[0]["颜色"]);
            // ConvertTo reads the columns back by the same headers and turns each description back
            // into its enum value.
            List<Person> people = DataTableHelper.ConvertTo<Person>(table);
            Assert.Equal("张三", people[0].Name);
            Assert.Equal(30, people[0].Age);
            Assert.Equal(Color3.Red, people[0].Color);

            // An empty required cell and a missing required column both raise a plain Exception,
            // and the two cases are told apart only by the message.
            table.Rows[0]["姓名*"] = "";
            Exception empty = Assert.Throws<Exception>(() => DataTableHelper.ConvertTo<Person>(table));
            Assert.Contains("不能为空", empty.Message);
            table.Columns.Remove("姓名*");
            Exception missing = Assert.Throws<Exception>(() => DataTableHelper.ConvertTo<Person>(table));
            Assert.Contains("必填列", missing.Message);
            // DataTests carries no ImportField attributes, and ConvertTo refuses it with
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => DataTableHelper.ConvertTo<DataTests>(table));

            // The display table uses the DisplayName texts for both the table name and the
            // headers, and shows true as a check mark.
            DataTable display = DataTableHelper.ToDisplayTable(new[] { new Person { Name = "李四", Active = true } });
            Assert.StartsWith("人员表_", display.TableName);
            Assert.Equal("李四", display.Rows[0]["姓名"]);
            Assert.Equal("√", display.Rows[0]["在职"]);
        }

        [Fact]
        public void JsonConverterWritesTablesAndObjects()
        {
            DataTable table = new DataTable();
            table.Columns.Add("id");
            table.Columns.Add("name");
            table.Rows.Add("1", "a");
            table.Rows.Add("2", "b");
            // Every cell is written as a JSON string, including numeric-looking ones.
            Assert.Equal("[{\"id\":\"1\",\"name\":\"a\"},{\"id\":\"2\",\"name\":\"b\"}]", JsonConverter.DataTableToJson(table));
            string json = JsonConverter.ObjectToJson(new Person { Name = "n", Nick = "k", Secret = "s" });
            Assert.Contains("\"nick\":\"k\"", json);
            Assert.Contains("\"Name\":\"n\"", json);
            Assert.DoesNotContain("Secret", json);
            Assert.DoesNotContain("\"Nick\"", json);
            // Quotes, backslashes and newlines in cell text come out escaped.
            table.Rows.Add("3", "说\"a\\b\"\n");
            Assert.EndsWith("{\"id\":\"3\",\"name\":\"说\\\"a\\\\b\\\"\\n\"}]", JsonConverter.DataTableToJson(table));
            Assert.Contains("\"Name\":\"\\\"n\\\"\"", JsonConverter.ObjectToJson(new Person { Name = "\"n\"" }));
        }
    }
}
