/*
 * A serializable, ordered list of report elements. Serialization writes the schema and the
 * elements in the order ReportHelper.Sort returns, and the serialization constructor reads them
 * back. AreEqual compares element counts, then compares elements pairwise after ordering both
 * sides by Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization;
using PellaRa.BridaRa.Reports.Serialization;

namespace PellaRa.BridaRa.Reports
{
    [Serializable]
    public class ReportSection : ISerializable
    {
        /// <summary>
        /// Written on save. On load it is read but not acted on.
        /// </summary>
        const int schema = 1;

        IList<ReportElement> _elements;
        public IEnumerable<ReportElement> Elements
        {
            get { return _elements; }
        }

        public ReportSection()
        {
            _elements = new List<ReportElement>();
        }

        public void Add(ReportElement element)
        {
            // No duplicate check here. ReportDocument.Add does that check before calling.
            _elements.Add(element);
        }

        public void Remove(ReportElement element)
        {
            _elements.Remove(element);
        }

        protected ReportSection(SerializationInfo info, StreamingContext context)
        {
            info.GetInt32(@"schema");

            _elements = info.GetList<ReportElement>(@"Elements");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(@"schema", schema);
            // Elements are saved in the order ReportHelper.Sort returns rather than straight from
            // the list.
            info.AddList(@"Elements", ReportHelper.Sort(_elements));
        }

        public bool AreEqual(ReportSection other)
        {
            if (this.Elements.Count() != other.Elements.Count())
            {
                return false;
            }

            // Ordering by Name makes the result independent of insertion order. OrderBy is stable,
            // so elements with equal names keep their relative order and are paired by position.
            ReportElement[] es = this.Elements.OrderBy(x => x.Name).ToArray();
            ReportElement[] os = other.Elements.OrderBy(x => x.Name).ToArray();
            for (int i = 0; i < es.Count(); i++)
            {
                if (!es.Skip(i).First().AreEqual(os.Skip(i).First()))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
