/*
 * String-keyed property store that raises PropertyChanged with the key's name when a value
 * changes, serializes its entries with a schema number, and compares itself to another store by
 * value. Set skips unchanged equatable values and removes the key for null, so a missing key reads
 * back as default(T). AreEqual walks every key and checks values by reference, then IComparable,
 * then dedicated AreEqual methods for known report types, a font check, or Equals and ToString as
 * fallbacks.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PellaRa.BridaRa.Reports.Serialization;

namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 包含PropertyChanged事件的字典类，并包含序列化功能
	/// 
	/// 注意 包装的对象类型要使用 继承了 ISerializable 的类，不然将无法正常序列化
	/// </summary>
	[Serializable]
	public class WithChangeEventDictionary : INotifyPropertyChanged, ISerializable
	{
		private Dictionary<string, object> items;

		private const int schema = 1;

		public WithChangeEventDictionary()
		{
			items = new Dictionary<string, object>();
		}

		public void Set<T>(string name, T value)
		{
			// A null value is never IEquatable here, so null always removes the key and raises the
			// event. Setting a never-stored key to its default, such as 0 or false, matches Get's
			// default and returns without storing anything.
			if (value is IEquatable<T>)
			{
				T val = Get<T>(name);
				if (value == null && val == null)
				{
					return;
				}
				if (value != null && value.Equals(val))
				{
					return;
				}
			}
			if (value == null)
			{
				items.Remove(name);
			}
			else
			{
				items[name] = value;
			}
			OnPropertyChanged(name);
		}

		public object Get(string name, object defaultValue = null)
		{
			if (items.ContainsKey(name))
			{
				return items[name];
			}
			return defaultValue;
		}

		public T Get<T>(string name)
		{
			return this.Get<T>(name, default(T));
		}
		public T Get<T>(string name, T defaultValue)
		{
			if (items.ContainsKey(name))
			{
				// The stored object is cast directly, so asking for a different type than the one
				// stored throws InvalidCastException.
				return (T)items[name];
			}
			return defaultValue;
		}

		/// <summary>
		/// 属性变化事件是否暂停
		/// 
		/// 主要用于配置属性时，变更多个属性，只发送最后一个属性修改事件。
		/// </summary>
		internal bool PropertyChangedEventSuspend
		{
			get;
			set;
		}

		private void OnPropertyChanged(string name)
		{
			// While suspended, changes are stored but their events are dropped, not queued.
			if (!PropertyChangedEventSuspend && this.PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region ISerializable Members

		protected WithChangeEventDictionary(SerializationInfo info, StreamingContext context)
		{
			info.GetInt32("schema");

			// The schema number is read but not used. Subscribers are not restored, so owners must
			// subscribe again.
			items = info.GetDictionary<string, object>("items");
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			//这里可以写入当前使用的schema号
			info.AddValue("schema", schema);

			info.AddDictionary("items", items);
		}

		#endregion

		#region Equals
		/// <summary>
		/// 比较两个WithChangeEventDictionary是否相等
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool AreEqual(WithChangeEventDictionary other)
		{
			// The count is checked first, so a store that holds an explicit default value differs
			// from one where that key was never set.
			if (this.items.Count != other.items.Count)
			{
				return false;
			}
			foreach (var kv in this.items)
			{
				var v1 = kv.Value;
				object v2;
				if (!other.items.TryGetValue(kv.Key, out v2))
				{
					return false;
				}

				if (v1 == v2)//包含两种情况，都为引用相同对象，以及都为Null
				{
					continue;
				}
				if (v1 == null && v2 != null || v1 != null && v2 == null) 
				{
					return false;
				}
				// Types must match exactly: a boxed int 1 and a boxed long 1 are unequal.
				if (v1.GetType() != v2.GetType())
				{
					return false;
				}

				if (v1 is IComparable)
				{
					if (((IComparable)v1).CompareTo(v2) == 0)
					{
						continue;
					}
					return false;
				}
				else
				{
					if (!_IsEquals(v1,v2))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 判断两个对象是否相等
		/// </summary>
		/// <param name="v1"></param>
		/// <param name="v2"></param>
		/// <returns></returns>
		private bool _IsEquals(object v1, object v2)
        {
			//非.net框架类型
			if (!v1.GetType().Namespace.StartsWith("System"))
			{
				// Known report types use their own AreEqual, and other types outside System
				// namespaces fall back to comparing their ToString results.
				if (v1 is Axis)
				{
					return (v1 as Axis).AreEqual(v2 as Axis);
				}
				if (v1 is AxisLabel)
				{
					return (v1 as AxisLabel).AreEqual(v2 as AxisLabel);
				}
				if (v1 is AxisScale)
				{
					return (v1 as AxisScale).AreEqual(v2 as AxisScale);
				}
				if (v1 is Border)
				{
					return (v1 as Border).AreEqual(v2 as Border);
				}
				if (v1 is CoordinateCurveLabel)
				{
					return (v1 as CoordinateCurveLabel).AreEqual(v2 as CoordinateCurveLabel);
				}
				if (v1 is TableColumnCollection)
				{
					return (v1 as TableColumnCollection).AreEqual(v2 as TableColumnCollection);
				}
				//其他自定义类型用ToString比较
				return v1.ToString() == v2.ToString();
			}
			else
            {
				if (v1 is System.Drawing.Font)
				{
					return _IsFontEquals((System.Drawing.Font)v1, (System.Drawing.Font)v2);
				}
				return v1.Equals(v2);
			}
		}


		/// <summary>
		/// 重载后的Font比较方式
		/// </summary>
		/// <param name="f1"></param>
		/// <param name="f2"></param>
		/// <returns></returns>
		private bool _IsFontEquals(System.Drawing.Font f1, System.Drawing.Font f2)
        {
			// Font unit and character set are not compared, so fonts that differ only in those
			// count as equal.
			if (f1.FontFamily.Name != f2.FontFamily.Name)
			{
				return false;
			}
			if (f1.Size != f2.Size)
			{
				return false;
			}
			if (f1.Style != f2.Style)
			{
				return false;
			}
			if (f1.Strikeout != f2.Strikeout)
			{
				return false;
			}
			if (f1.Underline != f2.Underline)
			{
				return false;
			}
			return true;
		}
		#endregion
	}
}
