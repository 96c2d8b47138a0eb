/*
 * Holds an axis's numeric range, its tick spacing and the font for tick text, all in the
 * change-notifying property dictionary. The curve renderer steps from Min toward Max by Step to
 * draw ticks and grid lines. It takes the number of label decimal places from Step and uses Max
 * minus Min to scale values into pixels.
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
    /// 坐标轴的刻度
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class AxisScale : BaseSerializableModel
    {
        /// <summary>
        /// 最小刻度
        /// </summary>
        public double Min
        {
            get { return properties.Get<double>("Min"); }
            set
            {
                properties.Set("Min", value);
            }
        }

        /// <summary>
        /// 最大刻度
        /// </summary>
        public double Max
        {
            get { return properties.Get<double>("Max"); }
            set
            {
                properties.Set("Max", value);
            }
        }

        /// <summary>
        /// 刻度间距
        /// </summary>
        public double Step
        {
            get { return properties.Get<double>("Step"); }
            set
            {
                properties.Set("Step", value);
            }
        }

        /// <summary>
        /// 刻度文本的字体
        /// </summary>
        public Font Font
        {
            get { return properties.Get<Font>("Font"); }
            set
            {
                properties.Set("Font", value);
            }
        }

        public AxisScale()
        {
            // The defaults give a 0 to 10 range with a tick every unit, i.e. eleven ticks at 0, 1,
            // ..., 10, labelled in the system dialog font.
            this.Font = SystemFonts.DialogFont;
            this.Min = 0;
            this.Max = 10;
            this.Step = 1;
        }

        public override string ToString()
        {
            // Formats as Min-Max, e.g. 0-10 for the defaults, and -5-10 when Min is -5.
            return string.Format("{0}-{1}", this.Min, this.Max);
        }

        protected AxisScale(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #region IEquatable<AxisScale> 成员

        public bool AreEqual(AxisScale other)
        {
            // Two scales are equal when their dictionaries match, so Min, Max, Step and Font
            // entries all take part.
            return this.properties.AreEqual(other.properties);
        }

        #endregion
    }
}
