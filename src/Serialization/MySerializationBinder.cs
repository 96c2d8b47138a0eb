/*
 * Maps each serializable type to a short fixed code, so binary-serialized reports carry "RPT" as
 * the assembly name and "rm." plus the code as the type name instead of real assembly and type
 * names. BindToName looks up the code for a type when writing, and BindToType does the reverse
 * when reading. A type or code missing from the table makes either lookup throw. The table starts
 * with framework and report types and can grow through RegistryType, which refuses duplicates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using PellaRa.BridaRa.Reports;

namespace PellaRa.BridaRa.Reports.Serialization
{
    public class MySerializationBinder: SerializationBinderEx
    {
        /// <summary>
        /// Pairs of type and code that both lookups search in order; each type and each code may
        /// appear only once, which RegistryType checks and, in debug builds, CheckModelTypes. The
        /// codes are what serialized data stores, so changing one stops older data from binding.
        /// </summary>
        private readonly IList<KeyValuePair<Type, string>> ModelTypes;

        public MySerializationBinder()
        {
            // Framework types get codes that start with an underscore and report model types get
            // codes that start with r; for example, Point is written as rm._04 and
            // ReportLineElement as rm.r07.
            ModelTypes = new List<KeyValuePair<Type, string>> {   
                                                          
                                                          new KeyValuePair<Type, string>(typeof(object), "_01"),
                                                          new KeyValuePair<Type, string>(typeof(string), "_02"),
                                                          new KeyValuePair<Type, string>(typeof(Color), "_03"),
                                                          new KeyValuePair<Type, string>(typeof(Point), "_04"),
                                                          new KeyValuePair<Type, string>(typeof(Size), "_05"),
                                                          new KeyValuePair<Type, string>(typeof(ContentAlignment), "_06"),
                                                          new KeyValuePair<Type, string>(typeof(Padding), "_07"),
                                                          new KeyValuePair<Type, string>(typeof(PictureBoxSizeMode), "_08"),
                                                          new KeyValuePair<Type, string>(typeof(Image), "_09"),
                                                          new KeyValuePair<Type, string>(typeof(Font), "_10"),
                                                          new KeyValuePair<Type, string>(typeof(FontStyle), "_11"),
                                                          new KeyValuePair<Type, string>(typeof(GraphicsUnit), "_12"),
                                                          new KeyValuePair<Type, string>(typeof(Bitmap), "_13"),
                                                          
                                                       
                                                          new KeyValuePair<Type, string>(typeof(ReportDocument), "r01"),
                                                          new KeyValuePair<Type, string>(typeof(ReportSection), "r02"),
                                                          new KeyValuePair<Type, string>(typeof(ReportElement), "r03"),
                                                          new KeyValuePair<Type, string>(typeof(ReportContentElement), "r04"),
                                                          new KeyValuePair<Type, string>(typeof(ReportImageElement), "r05"),
                                                          new KeyValuePair<Type, string>(typeof(ReportLabelElement), "r06"),
                                                          new KeyValuePair<Type, string>(typeof(ReportLineElement), "r07"),
                                                          new KeyValuePair<Type, string>(typeof(ReportDataFieldElement), "r08"),
                                  
                                                             new KeyValuePair<Type, string>(typeof(WithChangeEventDictionary), "r09"),
                                                             new KeyValuePair<Type, string>(typeof(ReportTableElement), "r10"),
                            new KeyValuePair<Type, string>(typeof(TableColumn), "r11"),
                            new KeyValuePair<Type, string>(typeof(TableColumnCollection), "r12"),
                        
             new KeyValuePair<Type, string>(typeof(ReportCurveElement),"r13"),
                new KeyValuePair<Type, string>(typeof(Border),"r14"),
                new KeyValuePair<Type, string>(typeof(Label),"r15"),
                
                new KeyValuePair<Type, string>(typeof(Axis),"r16"),
                new KeyValuePair<Type, string>(typeof(AxisLabel),"r17"),
                new KeyValuePair<Type, string>(typeof(AxisScale),"r18"),
            
                new KeyValuePair<Type, string>(typeof(CoordinateCurveLabel),"r19"),
                new KeyValuePair<Type, string>(typeof(LineCurveData),"r20"),

                };
            // Runs only in DEBUG builds, because the Conditional attribute removes the call from
            // other builds.
            CheckModelTypes();
        }


        /// <summary>
        /// Adds a type under a new code. The type must implement ISerializable, and neither the
        /// type nor the code may already be in the table; otherwise an exception is thrown and
        /// nothing is added.
        /// </summary>
        public override void RegistryType(Type type, string name)
        {
            if (!typeof(ISerializable).IsAssignableFrom(type)) throw new Exception(string.Format("类型（{0}）没有实现ISerializable接口。", type));
            foreach (var modelType in ModelTypes)
            {
                if (modelType.Key == type) throw new Exception(string.Format("类型（{0}）已存在。", type));
                if (modelType.Value == name) throw new Exception(string.Format("类型名称（{0}）已存在。", name));
            }
            ModelTypes.Add(new KeyValuePair<Type, string>(type, name));
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Anything not written by BindToName is refused: the assembly must be exactly RPT and
            // the type name must carry the rm. prefix, which Substring(3) strips, so rm.r07
            // becomes r07 and resolves to ReportLineElement.
            if (assemblyName != "RPT") throw new Exception("invalid assemblyName : " + assemblyName);
            if (!typeName.StartsWith("rm.")) throw new Exception("invalid type : " + typeName);
            return FindTypeByName(typeName.Substring(3));
        }

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = "RPT";
            // The lookup compares exact types, so a subclass of a registered type needs its own
            // entry.
            typeName = "rm." + FindNameByType(serializedType);
        }

        private Type FindTypeByName(string name)
        {
            foreach (var modelType in ModelTypes)
            {
                if (modelType.Value == name)
                    return modelType.Key;
            }
            // An unknown code ends deserialization with an exception instead of loading some other
            // type.
            throw new Exception(string.Format("类型名称（{0}）没有注册。", name));
        }

        private string FindNameByType(Type type)
        {
            foreach (var modelType in ModelTypes)
            {
                if (modelType.Key == type)
                    return modelType.Value;
            }
            // Writing a type that is not registered fails here.
            throw new Exception(string.Format("类型（{0}）没有注册。", type));
        }

        [Conditional("DEBUG")]
        private void CheckModelTypes()
        {
            // Compares each pair once by checking only later entries, so n entries take n(n-1)/2
            // comparisons, and the first repeated type or code throws.
            for (var i = 0; i < ModelTypes.Count; i++)
            {
                var modelType = ModelTypes[i];
                for (var j = i + 1; j < ModelTypes.Count; j++)
                {
                    var modelType2 = ModelTypes[j];
                    if (modelType2.Key == modelType.Key)
                        throw new Exception(string.Format("类型（{0}）已存在。", modelType.Key));
                    if (modelType2.Value == modelType.Value)
                        throw new Exception(string.Format("类型名称（{0}）已存在。", modelType.Value));
                }

                if (!modelType.Key.FullName.StartsWith("System") && !(modelType.Key is ISerializable))
                    throw new Exception(string.Format("类型（{0}）没有实现ISerializable接口。", modelType.Key));
            }
        }
    }
}
