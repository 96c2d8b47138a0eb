/*
 * Describes a chart title label, adding a visibility flag and a gap value held in the property
 * dictionary. The curve renderer adds the gap below the title's height when it positions the plot
 * area, so a larger value pushes the axes further down.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using PellaRa.BridaRa.Reports.Serialization;
using System.Runtime.Serialization;
using System.Drawing;
using System.Security.Permissions;

namespace PellaRa.BridaRa.Reports
{
    /// <summary>
    /// 坐标轴的标签
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class CoordinateCurveLabel : Label
    {
        /// <summary>
        /// 可见性
        /// </summary>
        public bool IsVisible
        {
            get { return properties.Get<bool>("IsVisible"); }
            set { properties.Set("IsVisible", value); }
        }

        /// <summary>
        /// 间距
        /// </summary>
        public int Grap
        {
            get { return properties.Get<int>("Grap"); }
            set { properties.Set("Grap", value); }
        }

        public CoordinateCurveLabel()
        {
            // The defaults are visible, no gap, and centred both ways. The centred alignment
            // overrides the MiddleLeft that the base Label constructor sets first.
            this.IsVisible = true;
            this.Grap = 0;
            this.Alignment = ContentAlignment.MiddleCenter;
        }

        protected CoordinateCurveLabel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #region IEquatable<CoordinateCurveLabel> 成员

        public bool AreEqual(CoordinateCurveLabel other)
        {
            // Equality compares the whole dictionary, so the gap and visibility count alongside
            // the inherited text and style entries.
            return this.properties.AreEqual(other.properties);
        }

        #endregion
    }
}
