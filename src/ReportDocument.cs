/*
 * Holds the report's sections and its document-level settings (paper name, padding, border) in a
 * WithChangeEventDictionary. The dictionary's change events and the border's are re-raised as this
 * document's PropertyChanged. Elements added directly go to the first section, which is created on
 * demand. Save and Load go through a formatter from SerializationHelper: GetObjectData writes the
 * schema, sections and property dictionary, and the serialization constructor reads them back and
 * re-attaches the change handler. AreEqual compares the properties first and then the sections in
 * order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Drawing.Printing;
using System.Windows.Forms;

using System.Runtime.Serialization;
using PellaRa.BridaRa.Reports.Serialization;

namespace PellaRa.BridaRa.Reports
{
    [Serializable()]
    public class ReportDocument : INotifyPropertyChanged, ISerializable, IBox
    {
        /// <summary>
        /// Written on save. On load it is read but not acted on.
        /// </summary>
        const int schema = 1;

        [Browsable(false)]
        public IEnumerable<ReportSection> Sections
        {
            get { return _sections; }
        }

        [Category("Layout")]
        [DefaultValue(typeof(PaperNames), "A5")]
        [Description("paper name of the document")]
        public PaperNames PaperName
        {
            get
            {
                // The paper name is stored as a byte and cast back to PaperNames.
                return (PaperNames)_properties.Get<Byte>("PaperName");
            }
            set
            {
                _properties.Set<Byte>("PaperName", (byte)value);
            }
        }

        [Category("Layout")]
        [Description("size of the document")]
        public Size Size
        {
            get
            {
                // Width and height are returned swapped, in hundredths of an inch. A5 (583 x 827)
                // yields 827 x 583. An unsupported name throws NotSupportedException.
                PaperSize ps = PaperSizeHelper.GetPaperSize(PaperName.ToString());
                return new Size(ps.Height, ps.Width);
            }
        }

        [Category("Layout")]
        [DefaultValue(typeof(Padding), "30,30,30,30")]
        [Description("padding of the document")]
        public Padding Padding
        {
            get
            {
                return _properties.Get<Padding>("Padding");
            }
            set
            {
                _properties.Set<Padding>("Padding", value);
            }
        }

        /// <summary>
        /// Makes sure the border handler is attached once per instance. It is not serialized, so a
        /// loaded document starts with it false.
        /// </summary>
        bool _isBindBorderPropertyChangedEvent = false;
        [Category("Appearance")]
        [Description("border of the document")]
        public Border Border
        {
            get
            {
                Border border = _properties.Get<Border>("Border");
                // A missing border is created, stored and read back, so the returned object is the
                // one the store holds.
                if (border == null)
                {
                    _properties.Set<Border>("Border", new Border());
                    border = _properties.Get<Border>("Border");
                }

                if (!_isBindBorderPropertyChangedEvent)
                {
                    // Attached to the Border returned on the first read only.
                    border.PropertyChanged += border_PropertyChanged;
                    _isBindBorderPropertyChangedEvent = true;
                }

                return border;
            }
        }

        IList<ReportSection> _sections;
        public ReportDocument()
        {
            _sections = new List<ReportSection>();
            this._properties = new WithChangeEventDictionary();

            // Set before the handler is attached, so construction raises no PropertyChanged. A new
            // document gets these values; the DefaultValue attributes above only inform designers.
            Padding = new Padding(25);
            PaperName = PaperNames.A5;

            _properties.PropertyChanged += OnPropertyChanged;
        }

        public void Add(ReportSection section)
        {
            _sections.Add(section);
        }

        public void Remove(ReportSection section)
        {
            _sections.Remove(section);
        }

        public void Add(ReportElement element)
        {
            // The first section is created if none exists. Duplicates are skipped, but only within
            // that section.
            if (_sections.Count == 0)
                _sections.Add(new ReportSection());
            if (_sections[0].Elements.Contains(element) == false)
                _sections[0].Add(element);
        }

        public void Remove(ReportElement element)
        {
            // Only the first section is searched. With no sections this does nothing.
            if (_sections.Count > 0)
                _sections[0].Remove(element);
        }

        public void Clear()
        {
            // Removes every section and, with them, all elements.
            _sections.Clear();
        }

        public void Save(String fileName)
        {
            // FileMode.Create overwrites an existing file.
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                SerializationHelper.CreateFormatter(this.GetType()).Serialize(fs, this);
            }

        }

        public static ReportDocument Load(String fileName)
        {
            using (FileStream fs = File.OpenRead(fileName))
            {
                return (ReportDocument)SerializationHelper.CreateFormatter(typeof(ReportDocument)).Deserialize(fs);
            }

        }

        protected ReportDocument(SerializationInfo info, StreamingContext context)
        {
            info.GetInt32(@"schema");

            // Sections and properties are restored first, then the change handler is attached
            // again. Border events are re-subscribed on the first read of Border.
            _sections = info.GetList<ReportSection>(@"Sections");
            this._properties = info.GetValue<WithChangeEventDictionary>("Properties");

            _properties.PropertyChanged += OnPropertyChanged;
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(@"schema", schema);
            info.AddList(@"Sections", _sections);
            info.AddValue(@"Properties", this._properties);
        }

        void border_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Border changes are prefixed with "Border", so a change the border reports as "Width"
            // reaches listeners as "BorderWidth".
            this.OnPropertyChanged(sender, new PropertyChangedEventArgs(@"Border" + e.PropertyName));
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Listeners always see this document as the sender, whatever raised the change.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected WithChangeEventDictionary _properties;

        /// <summary>
        /// Only the first section is searched. Returns null when there are no sections or no
        /// element with that CtrlName.
        /// </summary>
        public ReportElement FindElementByCtrlName(string ctrlName)
        {
            if (this.Sections.Count() == 0)
            {
                return null;
            }

            return this.Sections.First().Elements.FirstOrDefault(x => x.CtrlName == ctrlName);
        }

        public bool AreEqual(ReportDocument other)
        {
            // other must not be null. The properties are compared before any section.
            if (!this._properties.AreEqual(other._properties))
            {
                return false;
            }

            if (this.Sections.Count() != other.Sections.Count())
            {
                return false;
            }

            for (int i = 0; i < this.Sections.Count(); i++)
            {
                // Sections are compared pairwise in order, so the same sections in a different
                // order count as unequal.
                if (!this.Sections.Skip(i).First().AreEqual(other.Sections.Skip(i).First()))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
