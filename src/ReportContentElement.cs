/*
 * Base for rectangular report elements: it adds a background color, a size, padding and a border
 * to the shared property dictionary of ReportElement. Each property reads and writes one key in
 * that dictionary, so every change raises the element's PropertyChanged and is kept through the
 * base serialization. The public constructor builds a plain element of type "Box". Subclasses pass
 * their own type name through the protected constructor and may then override these defaults.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Windows.Forms;

namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 报表元素-框类元素，有背景色，边框
	/// </summary>
	[Serializable]
	public class ReportContentElement : ReportElement, IBox
    {
        /// <summary>
        /// A plain "Box" with the same back color, size and padding defaults as the typed elements.
        /// </summary>
        public ReportContentElement(int index)
            : this("Box", index)
        {
        }

        /// <summary>
        /// Runs after the base constructor has created the dictionary, so these assignments are
        /// stored under their keys. They match the DefaultValue attributes below.
        /// </summary>
        protected ReportContentElement(string type, int index)
            : base(type, index)
        {
            // Defaults apply to every content element: white background, 100 by 20, no padding.
            this.BackColor = Color.White;
            this.Size = new Size(100, 20);
            this.Padding = new Padding(0);
        }

        #region Content Properties
        [Category("Layout"), DefaultValue(typeof(Size), "100,20"), Description("size of the element")]
        public Size Size
        {
            get
            {
                return properties.Get<Size>("Size");
            }
            set
            {
                properties.Set("Size", value);
            }
        }

        [Category("Layout"), DefaultValue(typeof(Padding), "0,0,0,0"), Description("padding of the element")]
        public Padding Padding
        {
            get
            {
                return properties.Get<Padding>("Padding");
            }
            set
            {
                properties.Set("Padding", value);
            }
        }

        [Category("Appearance"), DefaultValue(typeof(Color), "White"), Description("background color of the element")]
        public Color BackColor
        {
            get
            {
                return properties.Get<Color>("BackColor");
            }
            set
            {
                properties.Set("BackColor", value);
            }
        }
        /// <summary>
        /// 描边
        /// </summary>
        [Category("Appearance"), Description("border of the element")]
        public Border Border
        {
            get
            {
                // Border has no setter. The first read stores a new Border through Set, which can
                // raise PropertyChanged, and later reads return that same instance, so callers
                // change the border by editing the returned object.
                if (properties.Get<Border>("Border") == null)
                {
                    properties.Set("Border", new Border());
                }
                return properties.Get<Border>("Border");
            }
        }

        #endregion

        /// <summary>
        /// Every value, including the defaults above, comes back from the serialized dictionary;
        /// the constructor defaults are not applied here.
        /// </summary>
        protected ReportContentElement(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
    }
}
