/*
 * Abstract base for every report element: all public values live in one WithChangeEventDictionary,
 * whose change events are raised again with the element as sender. Index numbers elements per type
 * and, together with Type, forms Name. ZIndex orders elements and comes from a static counter
 * shared by all elements. Serialization writes only a schema number, the dictionary and Index, and
 * the deserialization constructor rebuilds the event wiring.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using PellaRa.BridaRa.Reports.Serialization;


namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 报表元素基类
	/// </summary>
	[Serializable]
	public abstract class ReportElement : INotifyPropertyChanged,ISerializable
	{
		#region Properties

		/// <summary>
		/// Backing store for every property of this class and its subclasses, which read and write
		/// it by key.
		/// </summary>
		protected WithChangeEventDictionary properties;

		private const int schema = 1;

		#endregion

		#region Methods

		public ReportElement(string type, int index)
		{
			properties = new WithChangeEventDictionary();
			this.Type = type;
			this.Index = index;
			// A new element takes the current counter value without incrementing it, so several
			// elements can share a ZIndex until one of them is brought to front.
			this.ZIndex = MaxZIndex;
			this.DesignVisible = true;

			properties.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		#endregion

		#region Common Properties

		[Category("Design"), Description("name of the element")]
		public string Name
		{
			get
			{
				// Type followed by Index; for example "Label" and 3 give "Label3".
				return string.Format("{0}{1}", this.Type, this.Index);
			}
		}

		[Category("Design"), DefaultValue(true), Description("visible when design")]
		public bool DesignVisible
		{
			get
			{
				return properties.Get<bool>("DesignVisible");
			}
			set
			{
				properties.Set("DesignVisible", value);
			}
		}

		[Category("Layout"), Description("type of the element")]
		public string Type
		{
			get
			{
				return properties.Get<string>("Type");
			}
			private set
			{
				properties.Set("Type", value);
			}
		}

		[Category("Layout"), Description("location of the element")]
		public virtual Point Location
		{
			get
			{
				return properties.Get<Point>("Location");
			}
			set
			{
				properties.Set("Location", value);
			}
		}

		[Category("Data"), Description("tag of the element")]
		public string Tag
		{
			get
			{
				return properties.Get<string>("Tag");
			}
			set
			{
				this.properties.Set("Tag", value);
			}
		}

		[Browsable(false)]
		public string CtrlName
        {
			get
            {
				return this.properties.Get<string>("CtrlName");
            }
			set
            {
				this.properties.Set("CtrlName", value);
            }
        }

		#region 排序用

		[Browsable(false)]
		public readonly int Index;

		[Browsable(false)]
		public int ZIndex { get; private set; }

		/// <summary>
		/// 全局计数，当元素BringToFront时，更新当前ZIndex为MaxZIndex+1
		/// </summary>
		public static int MaxZIndex = 0;

		public void BringToFront()
		{
			// Increments the shared counter and takes the new value, so this element sorts after
			// all others. A counter of 5 makes both the counter and ZIndex 6.
			this.ZIndex = MaxZIndex = MaxZIndex + 1;
		}

		#endregion

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region ISerializable Members

		protected ReportElement(SerializationInfo info, StreamingContext context)
		{
			// The schema number is read but not used, and ZIndex restarts at 0 instead of being
			// restored.
			info.GetInt32("schema");

			this.Index = info.GetInt32("Index");
			this.ZIndex = 0;

			this.properties = info.GetValue<WithChangeEventDictionary>("Properties");

			// Event subscriptions are not serialized, so the restored dictionary must be hooked up
			// again; otherwise property changes would stop reaching this element's listeners.
			properties.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			//这里可以写入当前使用的schema号
			info.AddValue("schema", schema);

			info.AddValue("Properties", this.properties);

			info.AddValue("Index", Index);
		}

		#endregion

		#region Equals
		/// <summary>
		/// 比较两个ReportElement是否相等
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public virtual bool AreEqual(ReportElement other)
		{
			// Only Index and the property dictionary are compared, so ZIndex and any value kept
			// outside the dictionary are ignored. other must not be null.
			if (Index != other.Index)
			{
				return false;
			}
			if (!this.properties.AreEqual(other.properties))
			{
				return false;
			}
			return true;
		}

		#endregion
	}
}
