/*
 * Shares one lazily created MySerializationBinder among the formatters built by CreateFormatter,
 * and deep-copies ISerializable objects by writing them to memory and reading them back.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace PellaRa.BridaRa.Reports.Serialization
{
    public static class SerializationHelper
    {
        private static MySerializationBinder _binder;


        public static SerializationBinderEx Binder
        {
            get
            {
                // The binder is created on first use and then reused, so types added through
                // RegistryType apply to every later formatter.
                if (_binder == null) _binder = new MySerializationBinder();
                return _binder;
            }
        }

        public static IFormatter CreateFormatter(Type serializeType)
        {
            return new BinaryFormatter { Binder = Binder };
        }

        public static T DeepClone<T>(T obj) where T : ISerializable
        {
            using (Stream stream = new MemoryStream())
            {
                // This formatter has no binder, so the copied types do not need entries in the
                // binder's table.
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, obj);
                // Rewinds the stream so deserialization reads the bytes just written.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
