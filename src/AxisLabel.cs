/*
 * Describes an axis title label, adding a visibility flag stored in the shared property dictionary
 * and a check for whether a named entry holds a non-null value.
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
    /// 坐标轴的标签
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class AxisLabel : Label
    {
        /// <summary>
        /// 可见性
        /// </summary>
        public bool IsVisible
        {
            get { return properties.Get<bool>("IsVisible"); }
            set { properties.Set("IsVisible", value); }
        }

        public AxisLabel()
        {
            // New labels start visible; the renderer reserves space for and draws only titles
            // whose flag is true.
            this.IsVisible = true;
        }

        protected AxisLabel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #region IEquatable<AxisLabel> 成员

        public bool AreEqual(AxisLabel other)
        {
            // Equality rests only on the dictionaries, so text, font, color, alignment and
            // visibility all count.
            return this.properties.AreEqual(other.properties);
        }

        #endregion

        public bool HasProperty(string propertyName)
        {
            // The lookup passes null as its second argument and reports true only when the result
            // is non-null.
            return this.properties.Get(propertyName, null) != null;
        }
    }
}
