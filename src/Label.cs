/*
 * A text label model whose text, font, color, alignment and rotation angle live in the inherited
 * property dictionary, so edits raise PropertyChanged and serialize with it. The axis and curve
 * title labels derive from it, and the curve renderer passes such labels to the render context to
 * draw inside measured rectangles.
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
    /// 标签
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class Label : BaseSerializableModel, ILabelElem
    {
        /// <summary>
        /// 标签的文本
        /// </summary>
        public string Text
        {
            get { return properties.Get<string>("Text"); }
            set
            {
                properties.Set("Text", value);
            }
        }

        /// <summary>
        /// 标签的字体
        /// </summary>
        public Font Font
        {
            get { return properties.Get<Font>("Font"); }
            set
            {
                properties.Set("Font", value);
            }
        }

        /// <summary>
        /// 标签的颜色
        /// </summary>
        public Color Color
        {
            get { return properties.Get<Color>("Color"); }
            set
            {
                properties.Set("Color", value);
            }
        }

        /// <summary>
        /// 标签的对齐方式
        /// </summary>
        public ContentAlignment Alignment
        {
            // Alignment is stored as its int value and cast back on read, the same scheme Border
            // uses for its dash style.
            get { return (ContentAlignment)properties.Get<int>("Alignment"); }
            set
            {
                properties.Set("Alignment", (int)value);
            }
        }

        /// <summary>
        /// 标签的旋转角度
        /// </summary>
        public int RotateAngle
        {
            get { return properties.Get<int>("RotateAngle"); }
            set
            {
                properties.Set("RotateAngle", value);
            }
        }

        public Label()
        {
            // The defaults are the dialog font, black, middle-left and empty text, so ToString
            // gives an empty string for a new label. RotateAngle is left unassigned.
            this.Font = SystemFonts.DialogFont;
            this.Color = Color.Black;
            this.Alignment = ContentAlignment.MiddleLeft;
            this.Text = string.Empty;
        }

        public override string ToString()
        {
            // Returns the text itself, which is also what Axis.ToString shows for its title.
            return this.Text;
        }

        /// <summary>
        /// Deserialized labels take every value from the restored dictionary; the constructor
        /// defaults are not reapplied.
        /// </summary>
        protected Label(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
