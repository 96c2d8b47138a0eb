/*
 * Models a chart axis as a value scale plus a title label, both kept in the inherited property
 * dictionary so assigning them raises change notifications and serializes with the object. The
 * curve renderer reads the scale's Min, Max and Step to place ticks, and uses GetRange to derive
 * its pixels-per-unit zoom.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using PellaRa.BridaRa.Reports.Serialization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace PellaRa.BridaRa.Reports
{
    /// <summary>
    /// 坐标轴
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class Axis : BaseSerializableModel
    {
        /// <summary>
        /// 坐标轴的刻度
        /// </summary>
        public AxisScale Scale
        {
            get { return properties.Get<AxisScale>("Scale"); }
            set
            {
                properties.Set("Scale", value);
            }
        }

        /// <summary>
        /// 坐标轴的标注
        /// </summary>
        public AxisLabel Title
        {
            get { return properties.Get<AxisLabel>("Title"); }
            set
            {
                properties.Set("Title", value);
            }
        }

        /// <summary>
        /// 获取坐标的范围
        /// </summary>
        public double GetRange()
        {
            // The range is Max minus Min; for the default scale of 0 to 10 this gives 10.
            return this.Scale.Max - this.Scale.Min;
        }

        public override string ToString()
        {
            return this.Title.ToString();
        }

        public Axis()
        {
            // A new axis gets fresh scale and title objects here, which GetRange, ToString and
            // AreEqual then dereference.
            this.Scale = new AxisScale();
            this.Title = new AxisLabel();
        }

        /// <summary>
        /// A deserialized axis takes Scale and Title only from the restored dictionary; the
        /// defaults from the parameterless constructor are not applied.
        /// </summary>
        protected Axis(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #region IEquatable<Axis> 成员

        public bool AreEqual(Axis other)
        {
            // Scale and title are compared through their own AreEqual before the whole dictionary,
            // and the first mismatch returns false.
            if (!this.Scale.AreEqual(other.Scale))
            {
                return false;
            }
            if (!this.Title.AreEqual(other.Title))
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
