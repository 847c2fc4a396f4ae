/*
 * Converts model objects to and from JSON with Newtonsoft.Json, and reads BinaryFormatter data.
 * Both paths use BrilaRixTypesBinder, so type names travel as short keys. For JSON, XlpJsonWriter
 * and XlpJsonReader rename the type property between "@type" in the text and "$type" inside
 * Newtonsoft, and NHibernateContractResolver serializes proxies as their base type and skips
 * listed properties. Each deserializer logs a failure at Debug and throws it again. Two private
 * helpers gzip-compress and expand byte arrays.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using BrilaRix.PrintDoc.Utils;

namespace BrilaRix.Runtime.Serialization
{
    internal class XlpJsonReader : JsonTextReader 
    {
        public XlpJsonReader(TextReader reader) : base(reader) { }
        public override bool Read()
        {
            var flag = base.Read();
            if (flag && TokenType == JsonToken.PropertyName && Value != null && Value.Equals("@type"))
            {
                SetToken(JsonToken.PropertyName, "$type");
            }
            return flag;
        }
    }

    public class XlpJsonWriter : JsonTextWriter
    {
        public XlpJsonWriter(TextWriter writer) : base(writer) { }
        /// <summary>
        /// The reverse of XlpJsonReader, so JSON this writer produces can be read back by it.
        /// </summary>
        public override void WritePropertyName(string name, bool escape)
        {
            if (name == "$type")
            {
                name = "@type";
            }
            base.WritePropertyName(name, escape);
        }
    }

    public class NHibernateContractResolver : DefaultContractResolver
    {
        protected override JsonContract CreateContract(Type objectType)
        {
            // Fix for serializing NHibernate proxy types.
            if (typeof(NHibernate.Proxy.INHibernateProxy).IsAssignableFrom(objectType))
                return base.CreateContract(objectType.BaseType);

            return base.CreateContract(objectType);
        }

        /// <summary>
        /// A property is skipped when its DeclaringType equals a listed type and its name is
        /// listed. Because DeclaringType is where the member is declared, subclasses that inherit
        /// Icon from PrinterType also skip it.
        /// </summary>
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);

            if (!IgnoredFields.Where(x => x.Key == property.DeclaringType && x.Value.Contains(property.PropertyName)).IsEmpty())
            {
                property.ShouldSerialize = instance => { return false; }; 
            }

            return property;
        }

        /// <summary>
        /// A new list is built on every get, which means every CreateProperty call.
        /// </summary>
        protected List<KeyValuePair<Type, string[]>> IgnoredFields
        {
            get
            { 
                List<KeyValuePair<Type, string[]>> ignoreList = new List<KeyValuePair<Type, string[]>>();

                ignoreList.Add(new KeyValuePair<Type, string[]>(typeof(Model.PrinterType), new string[] { "Icon" }));
                ignoreList.Add(new KeyValuePair<Type, string[]>(typeof(Model.MediaType), new string[] { "Icon" }));
                ignoreList.Add(new KeyValuePair<Type, string[]>(typeof(Model.Format), new string[] { "OriginalFormatName", "SerializedDocument" }));

                return ignoreList;
            }
        }
    }

    public partial class BrilaRixSerializer
    {
        protected JsonSerializer jsonSerializer;
        protected BinaryFormatter binarySerializer;
        private static readonly ILog AnotarLogger = LogManager.GetLogger("BrilaRix.Runtime.Serialization.BrilaRixSerializer");

        /// <summary>
        /// binarySerializer and jsonSerializer are created once per instance and share it.
        /// TypeNameHandling.Objects emits a type entry for every object, which the binder shortens
        /// and the writer renames. In the date format FFF drops trailing zeros and the two 0
        /// characters are literal, so 13:05:07.120 at UTC+2 is written as 13:05:07.12+0200.
        /// </summary>
        public BrilaRixSerializer()
        {
            binarySerializer = new BinaryFormatter() { Binder = new BrilaRixTypesBinder() };
            jsonSerializer = new JsonSerializer { ContractResolver = new NHibernateContractResolver(), Binder = new BrilaRixTypesBinder(),  TypeNameHandling = TypeNameHandling.Objects, NullValueHandling = NullValueHandling.Ignore, DateFormatString = "yyyy-MM-dd HH:mm:ss.FFFzz00" };
        }

        public T DeserializeBinary<T>(byte[] content)
        {
            try
            {
                // A fresh formatter with its own binder is created on each call instead of the
                // binarySerializer field.
                var bFormat = new BinaryFormatter() { Binder = new BrilaRixTypesBinder() };
                using (MemoryStream stream = new MemoryStream(content))
                {
                    return (T)bFormat.Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                var message = "Deserializer exception of type:" + typeof(T);
                AnotarLogger.Debug(string.Format($"Method: 'T DeserializeBinary(Byte[])'. Line: ~137. {message}"), ex);
                // The exception goes back to the caller after being logged at Debug with the
                // requested type.
                throw ex;
            }
        }

        public T Deserialize<T>(Stream stream)
        {
            try
            {
                // The StreamReader is not disposed, so the caller's stream stays open and remains
                // owned by the caller.
                JsonReader jsonReader = new XlpJsonReader(new StreamReader(stream));
                return jsonSerializer.Deserialize<T>(jsonReader);
            }
            catch (Exception ex)
            {
                var message = "Deserializer exception of type:" + typeof(T);
                AnotarLogger.Debug(string.Format($"Method: 'T Deserialize(Stream)'. Line: ~153. {message}"), ex);
                throw ex;
            }
        }

        public T Deserialize<T>(string content)
        {
            try
            {
                using (var reader = new StringReader(content))
                {
                    using (JsonReader jsonReader = new XlpJsonReader(reader))
                    {
                        return jsonSerializer.Deserialize<T>(jsonReader);
                    }
                }
            }
            catch (Exception ex)
            {
                var message = "Deserializer exception of type:" + typeof(T);
                AnotarLogger.Debug(string.Format($"Method: 'T Deserialize(String)'. Line: ~213. {message}"), ex);
                throw ex;
            }
        }

        /// <summary>
        /// The entity round-trips through Serialize and the string overload of Deserialize, so the
        /// result is a new object graph built by the JSON deserializer.
        /// </summary>
        public T SerializeDeserialize<T>(T entity)
        {
            return Deserialize<T>(Serialize(entity));
        }

        private byte[] FileToByteArray(string fileName)
        {
            // The byte count comes from FileInfo.Length and is cast to int before reading.
            var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            var br = new BinaryReader(fs);
            var fi = new FileInfo(fileName);
            var numBytes = fi.Length;
            return br.ReadBytes((int)numBytes);
        }

        private byte[] Compress(byte[] uncompressed)
        {
            using (MemoryStream source = new MemoryStream())
            {
                using (GZipStream gZipStream = new GZipStream(source, CompressionMode.Compress))
                {
                    gZipStream.Write(uncompressed, 0, uncompressed.Length);
                    // The gzip stream must be closed before ToArray so its final block and footer
                    // are in the buffer; otherwise the returned bytes would be truncated.
                    gZipStream.Close();
                    return source.ToArray();
                }
            }
        }

        private byte[] Decompress(byte[] compressed)
        {
            byte[] buffer = new byte[4096];
            using (MemoryStream compressedStream = new MemoryStream(compressed))
            {
                using (GZipStream gZipStream = new GZipStream(compressedStream, CompressionMode.Decompress))
                {
                    using (MemoryStream destStream = new MemoryStream())
                    {
                        // Starting at -1 makes the loop run once before any read; each pass writes
                        // the chunk from the previous read, and a Read of 0 ends it.
                        int count = -1;
                        while (count != 0)
                        {
                            if (count > 0)
                            {
                                destStream.Write(buffer, 0, count);
                            }
                            count = gZipStream.Read(buffer, 0, buffer.Length);
                        }
                        return destStream.ToArray();
                    }
                }
            }
        }   
    }
}
