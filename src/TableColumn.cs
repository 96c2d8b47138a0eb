/*
 * One table column with a header, a bound field name and a width. These are kept in the property
 * dictionary of BaseSerializableModel, so the column is serialized and compared by value.
 */
using System;
using System.Runtime.Serialization;

namespace PellaRa.BridaRa.Reports
{
	[Serializable]
	public class TableColumn : BaseSerializableModel
	{
		public string Header
		{
			get
			{
				return properties.Get<string>("Header");
			}
			set
			{
				properties.Set("Header", value);
			}
		}
		public string DataField
		{
			get
			{
				return properties.Get<string>("DataField");
			}
			set
			{
				properties.Set("DataField", value);
			}
		}

		public int Width
		{
			get
			{
				return properties.Get<int>("Width");
			}
			set
			{
				properties.Set("Width", value);
			}
		}

		public TableColumn()
		{
			this.Header = "header";
			this.Width = 100;
		}

		public override string ToString()
		{
			// Header "Name" with DataField "CustName" shows "Name (CustName)"; an unset DataField
			// leaves the parentheses empty.
			return string.Format("{0} ({1})", Header, DataField);
		}

		protected TableColumn(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{

		}
		/// <summary>
		/// 比较两个TableColumn是否相等
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool AreEqual(TableColumn other)
		{
			// Compares only the two property dictionaries. other must not be null.
			return properties.AreEqual(other.properties);
		}
	}
}
