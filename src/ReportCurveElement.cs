/*
 * A serializable chart element whose settings live in the inherited property store. The axis and
 * title getters create defaults on first read and store them, so edits made through the returned
 * objects are kept and later reads see the same objects. Simple settings fall back to fixed
 * defaults when unset. The deserialization constructor adjusts the Y-axis title angle for stored
 * data that marks the title with an IsDirectionVertical property.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Windows.Forms;

namespace PellaRa.BridaRa.Reports
{
    [Serializable]
    public class ReportCurveElement : ReportContentElement, ICoordinateCurveElem
    {
        [Category("Appearance")]
        [Description("x axis of the element")]
        public Axis XAxis
        {
            get
            {
                // A missing x axis gets a centred title "x axis". It is stored right away so
                // changes to the returned object persist.
                Axis x = properties.Get<Axis>("XAxis");
                if (x == null)
                {
                    x = new Axis();
                    x.Title.Alignment = ContentAlignment.MiddleCenter;
                    x.Title.Text = "x axis";
                    properties.Set<Axis>("XAxis", x);
                }

                return x;
            }
        }

        [Category("Appearance")]
        [Description("y axis of the element")]
        public Axis YAxis
        {
            get
            {
                Axis y = properties.Get<Axis>("YAxis");
                if (y == null)
                {
                    y = new Axis();
                    // A rotation of 270 makes the title read bottom to top, an angle
                    // RenderRotatedLabel accepts.
                    y.Title.RotateAngle = 270;
                    y.Title.Alignment = ContentAlignment.MiddleCenter;
                    y.Title.Text = "y axis";
                    properties.Set<Axis>("YAxis", y);
                }

                return y;
            }
        }

        [Category("Appearance")]
        [Description("title of the element")]
        public CoordinateCurveLabel Title
        {
            get
            {
                CoordinateCurveLabel title = properties.Get<CoordinateCurveLabel>("Title");
                if (title == null)
                {
                    title = new CoordinateCurveLabel();
                    title.Text = "title";

                    properties.Set<CoordinateCurveLabel>("Title", title);
                }

                return title;
            }
        }

        [Category("Appearance")]
        [Description("color of grid line")]
        public Color GridLineColor
        {
            get
            {
                // Transparent when never set.
                return properties.Get<Color>("GridLineColor", Color.Transparent);
            }
            set
            {
                properties.Set<Color>("GridLineColor", value);
            }
        }

        public bool IsShowLegend
        {
            get
            {
                // False when never set.
                return properties.Get<bool>("IsShowLegend", false);
            }
            set
            {
                properties.Set<bool>("IsShowLegend",value);
            }
        }

        public Font LegendFont
        {
            get
            {
                // SystemFonts.DefaultFont when never set.
                return properties.Get<Font>("LegendFont",SystemFonts.DefaultFont);
            }
            set
            {
                properties.Set<Font>("LegendFont", value);
            }
        }
        
        /// <summary>
        /// Hidden from property grids. It is an auto-property held outside the property store.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<LineCurveData> Lines
        {
            get;
            set;
        }

        /// <summary>
        /// "Curve" is passed to the base class together with the index.
        /// </summary>
        public ReportCurveElement(int index)
           : base("Curve", index)
        {
        }

        protected ReportCurveElement(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // A loaded Y title with angle 0 that still has an IsDirectionVertical property is
            // turned to 270. Reading YAxis here also creates the default axis if none was stored,
            // and that default already has 270.
            if (YAxis.Title.RotateAngle == 0 && YAxis.Title.HasProperty("IsDirectionVertical"))
            {
                YAxis.Title.RotateAngle = 270;
            }
        }
    }
}
