/*
 * Base for report model objects that keep all property values in one dictionary. It re-raises that
 * dictionary's change events as the object's own PropertyChanged and writes the dictionary as its
 * single serialized value. Derived types read and write through the dictionary and chain their
 * serialization constructors to this one.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using PellaRa.BridaRa.Reports.Serialization;

namespace PellaRa.BridaRa.Reports
{
    [Serializable]
    public class BaseSerializableModel : INotifyPropertyChanged, ISerializable
    {
        protected WithChangeEventDictionary properties;

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised with this model as sender rather than the dictionary that fired it,
        /// so listeners see the owning object.
        /// </summary>
        protected void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        #endregion

        #region ISerializable 成员

        public BaseSerializableModel()
        {
            this.properties = new WithChangeEventDictionary();
            // The subscription links dictionary changes to this object's PropertyChanged event.
            this.properties.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
        }

        protected BaseSerializableModel(SerializationInfo info, StreamingContext context)
        {
            // Reads the dictionary under the same key GetObjectData writes, then subscribes again
            // so notifications keep working after deserialization.
            this.properties = info.GetValue<WithChangeEventDictionary>("Properties");
            this.properties.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the dictionary is written, so derived state must live in it to survive
            // serialization.
            info.AddValue("Properties", this.properties);
        }
        #endregion
    }
}
