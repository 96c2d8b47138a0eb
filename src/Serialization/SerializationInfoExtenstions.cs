/*
 * Extension methods that store lists and dictionaries in a SerializationInfo as separately named
 * entries and read them back. A list is written as a count plus one entry per index, and a
 * dictionary as a key array plus one value per position. The reader must use the same name and
 * layout as the writer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace PellaRa.BridaRa.Reports.Serialization
{
    public static class SerializationInfoExtenstions
    {
        /// <summary>
        /// 将一个列表添加到SerializationInfo.
        /// </summary>
        public static void AddList<T>(this SerializationInfo info, string name, IList<T> items)
        {
            // For the name Items and two elements, this writes Items.Count = 2, Items[0] and
            // Items[1].
            info.AddValue(string.Format("{0}.{1}", name, "Count"), items.Count);
            var index = 0;
            foreach (var item in items)
            {
                info.AddValue(string.Format("{0}[{1}]", name, index++), item);
            }
        }

        /// <summary>
        /// 从SerializationInfo读取一个列表。
        /// </summary>
        public static IList<T> GetList<T>(this SerializationInfo info, string name)
        {
            IList<T> items = new List<T>();
            // Reads the count first and then each indexed entry as T; a missing entry makes
            // SerializationInfo throw.
            var count = info.GetInt32(string.Format("{0}.{1}", name, "Count"));
            var type = typeof(T);
            for (var i = 0; i < count; i++)
            {
                items.Add((T)info.GetValue(string.Format("{0}[{1}]", name, i), type));
            }
            return items;
        }

        /// <summary>
        /// Appends to target without clearing it, so items already there stay in front.
        /// </summary>
        public static void ReadList<T>(this SerializationInfo info, string name, IList<T> target)
        {
            foreach (var item in info.GetList<T>(name))
            {
                target.Add(item);
            }
        }

        /// <summary>
        /// Reads each entry as implementType and casts it to T, for lists whose T is an interface
        /// or base type with a concrete type behind it.
        /// </summary>
        public static IList<T> GetList<T>(this SerializationInfo info, string name, Type implementType)
        {
            IList<T> items = new List<T>();
            var count = info.GetInt32(string.Format("{0}.{1}", name, "Count"));
            for (var i = 0; i < count; i++)
            {
                items.Add((T)info.GetValue(string.Format("{0}[{1}]", name, i), implementType));
            }
            return items;
        }

        /// <summary>
        /// 从SerializationInfo读取一个强类型的值。
        /// </summary>
        public static T GetValue<T>(this SerializationInfo info, string name)
        {
            return (T)info.GetValue(name, typeof(T));
        }


        public static void AddDictionary<TKey, TValue>(this SerializationInfo info, string name, Dictionary<TKey, TValue> value)
        {
            // The keys go in as one array under name, and each value goes under name.i in the same
            // order, so keys a and b under Fields give Fields, Fields.0 and Fields.1. This differs
            // from the list layout, which uses brackets.
            var keys = value.Keys.ToArray();
            info.AddValue(name, keys);
            for (var i = 0; i < keys.Length; i++)
            {
                info.AddValue(string.Format("{0}.{1}", name, i), value[keys[i]]);
            }
        }

        public static void ReadDictionary<TKey, TValue>(this SerializationInfo info, string name, Dictionary<TKey, TValue> value)
        {
            // Uses Add, so a key already present in value throws ArgumentException.
            var keys = info.GetValue<TKey[]>(name);
            for (var i = 0; i < keys.Length; i++)
            {
                value.Add(keys[i], info.GetValue<TValue>(string.Format("{0}.{1}", name, i)));
            }
        }

        /// <summary>
        /// Reads the same layout into a new dictionary, so duplicate keys cannot come from existing
        /// content.
        /// </summary>
        public static Dictionary<TKey, TValue> GetDictionary<TKey, TValue>(this SerializationInfo info, string name)
        {
            var dictionary = new Dictionary<TKey, TValue>();
            var keys = info.GetValue<TKey[]>(name);
            for (var i = 0; i < keys.Length; i++)
            {
                dictionary.Add(keys[i], info.GetValue<TValue>(string.Format("{0}.{1}", name, i)));
            }
            return dictionary;
        }
    }
}
