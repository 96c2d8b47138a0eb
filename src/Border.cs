/*
 * Describes a report element's border: color, width, dash style and a visibility flag for each of
 * the four sides. All of them are held in the inherited property dictionary, so changes raise
 * notifications and serialize. The Category, DefaultValue and Description attributes serve
 * property-grid editing, and SetAllVisible switches every side at once.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using PellaRa.BridaRa.Reports.Serialization;

namespace PellaRa.BridaRa.Reports
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class Border : BaseSerializableModel
    {
        public Border()
        {
            // Only color, width and style are assigned here; the four side flags are left
            // unassigned, while their DefaultValue attributes declare false.
            this.Color = Color.Black;
            this.Width = 1;
            this.Style = System.Drawing.Drawing2D.DashStyle.Solid;
        }

        /// <summary>
        /// 边框颜色
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "Black")]
        [Description("color of the border")]
        public Color Color
        {
            get { return properties.Get<Color>("Color"); }
            set { properties.Set("Color", value); }
        }

        /// <summary>
        /// 边框宽度
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(1)]
        [Description("border with of the element")]
        public int Width
        {
            get { return properties.Get<int>("Width"); }
            set { properties.Set("Width", value); }
        }

        /// <summary>
        /// 边框样式
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(DashStyle), "Solid")]
        [Description("border style of the element")]
        public DashStyle Style
        {
            // The dash style is stored as its int value and cast back on read, so the dictionary
            // holds a plain integer rather than the enum.
            get { return (DashStyle)properties.Get<int>("Style"); }
            set { properties.Set("Style", (int)value); }
        }

        /// <summary>
        /// 左边框可见性
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("visible of the left border")]
        public bool LeftVisible
        {
            get { return properties.Get<bool>("LeftVisible"); }
            set { properties.Set("LeftVisible", value); }
        }

        /// <summary>
        /// 下边框可见性
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("visible of the bottom border")]
        public bool BottomVisible
        {
            get { return properties.Get<bool>("BottomVisible"); }
            set { properties.Set("BottomVisible", value); }
        }

        /// <summary>
        /// 上边框可见性
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("visible of the top border")]
        public bool TopVisible
        {
            get { return properties.Get<bool>("TopVisible"); }
            set { properties.Set("TopVisible", value); }
        }

        /// <summary>
        /// 右边框可见性
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("visible of the right border")]
        public bool RightVisible
        {
            get { return properties.Get<bool>("RightVisible"); }
            set { properties.Set("RightVisible", value); }
        }

        /// <summary>
        /// 设置边框为可见或者不可见
        /// </summary>
        public void SetAllVisible(bool visible)
        {
            // Each side is assigned through its own setter, so one call passes four separate
            // values through the dictionary setter.
            LeftVisible = visible;
            RightVisible = visible;
            TopVisible = visible;
            BottomVisible = visible;
        }

        public override string ToString()
        {
            // The field order is style, width, left, top, right, bottom, e.g.
            // Solid,1,True,True,True,True after SetAllVisible(true). This differs from the order
            // SetAllVisible assigns in.
            return string.Format("{0},{1},{2},{3},{4},{5}",
                this.Style, this.Width, this.LeftVisible, this.TopVisible, this.RightVisible, this.BottomVisible);
        }

        protected Border(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #region IEquatable<Border> 成员

        public bool AreEqual(Border other)
        {
            // Borders are equal when their dictionaries match, covering color, width, style and
            // all side flags.
            return this.properties.AreEqual(other.properties);
        }

        #endregion
    }
}
