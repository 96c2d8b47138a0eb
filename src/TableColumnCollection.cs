/*
 * Ordered column list that serializes its items under one key and compares with another collection
 * column by column.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using PellaRa.BridaRa.Reports.Serialization;

namespace PellaRa.BridaRa.Reports
{
	[Serializable]
	public class TableColumnCollection : Collection<TableColumn>, ISerializable
	{

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddList("Items", this);
		}
		protected TableColumnCollection(SerializationInfo info, StreamingContext context) 
		{
			info.ReadList("Items", this);
		}

		public TableColumnCollection()
		{
		
		}

		public bool AreEqual(TableColumnCollection other)
		{
			// Order matters: the same columns in a different order are unequal. other must not be
			// null.
			if (this.Count != other.Count)
			{
				return false;
			}

			for (int i = 0; i < this.Count; i++)
			{
				if (!this[i].AreEqual(other[i]))
				{
					return false;
				}
			}
			return true;
		}
	}
}
