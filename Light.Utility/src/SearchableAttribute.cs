using System;
using System.Runtime.InteropServices;



namespace Light.Utility
{
	/// <summary>
	/// 标记可搜索的属性
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	[ComVisible(true)]
	public sealed class SearchableAttribute : Attribute
	{
		#region Private Fields
		/// <summary>
		/// 属性次序
		/// </summary>
		private int _displayIndex = int.MaxValue;
		/// <summary>
		/// 显示名
		/// </summary>
		private string _displayName = string.Empty;
		/// <summary>
		/// 属性名
		/// </summary>
		private string _propertyName = string.Empty;
		#endregion

		#region Public Constructors
		/// <summary>
		/// 初始化 <see cref="T:Light.Utility.SearchableAttribute"/> 类的新实例
		/// </summary>
		public SearchableAttribute()
		{

		}

		/// <summary>
		/// 初始化 <see cref="T:Light.Utility.SearchableAttribute"/> 类的新实例
		/// </summary>
		/// <param name="displayName">显示名</param>
		public SearchableAttribute(string displayName)
		{
			// Only the label is set here. PropertyName stays an empty string and DisplayIndex
			// stays int.MaxValue.
			this.DisplayName = displayName;
		}

		/// <summary>
		/// 初始化 <see cref="T:Light.Utility.SearchableAttribute"/> 类的新实例
		/// </summary>
		/// <param name="displayName">显示名</param>
		/// <param name="propertyName">属性名</param>
		public SearchableAttribute(string displayName, string propertyName)
		{
			this.DisplayName = displayName;
			this.PropertyName = propertyName;
		}
		#endregion


		#region Public Properties
		/// <summary>
		/// 获取或设置值, 该值指示显示名.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return this._displayName;
			}
			set
			{
				// Stored unchanged with no check, so passing null replaces the empty-string
				// default with null.
				this._displayName = value;
			}
		}

		/// <summary>
		/// 显示次序
		/// </summary>
		public int DisplayIndex
		{
			get
			{
				// Unless set, this is int.MaxValue, the largest int, so any index that a mark sets
				// explicitly is smaller.
				return this._displayIndex;
			}
			set
			{
				this._displayIndex = value;
			}
		}

		/// <summary>
		/// 属性名, 若该值为空则以属性标识符为准
		/// </summary>
		public string PropertyName
		{
			get
			{
				return this._propertyName;
			}
			set
			{
				// Stored as given, with no check. A null passed in replaces the empty-string
				// default.
				this._propertyName = value;
			}
		}
		#endregion
	}
}
