using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace BrilaRix.Runtime.Serialization
{
    /// <summary>
    /// The writing half: JSON with the same settings the reading half uses, "$type" written as
    /// "@type" by XlpJsonWriter, so Deserialize reads back what Serialize writes.
    /// </summary>
    public partial class BrilaRixSerializer
    {
        public string Serialize<T>(T entity)
        {
            try
            {
                using (var writer = new StringWriter())
                {
                    using (JsonWriter jsonWriter = new XlpJsonWriter(writer))
                    {
                        jsonSerializer.Serialize(jsonWriter, entity, typeof(T));
                    }
                    return writer.ToString();
                }
            }
            catch (Exception ex)
            {
                var message = "Serializer exception of type:" + typeof(T);
                AnotarLogger.Debug(string.Format($"Method: 'String Serialize(T)'. {message}"), ex);
                throw;
            }
        }

        /// <summary>
        /// Writes UTF-8 without a byte order mark at the stream's position and leaves the stream
        /// open, flushed, for the caller to rewind or go on writing.
        /// </summary>
        public void Serialize<T>(T entity, Stream stream)
        {
            try
            {
                using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
                {
                    JsonWriter jsonWriter = new XlpJsonWriter(writer);
                    jsonSerializer.Serialize(jsonWriter, entity, typeof(T));
                    jsonWriter.Flush();
                }
            }
            catch (Exception ex)
            {
                var message = "Serializer exception of type:" + typeof(T);
                AnotarLogger.Debug(string.Format($"Method: 'Void Serialize(T, Stream)'. {message}"), ex);
                throw;
            }
        }

        /// <summary>
        /// The binary counterpart of DeserializeBinary: the whole object graph, with the fields
        /// that JSON leaves out (icons, template images).
        /// </summary>
        public byte[] SerializeBinary<T>(T entity)
        {
            using (var stream = new MemoryStream())
            {
                binarySerializer.Serialize(stream, entity);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Writes the binary form of the object, gzip-compressed, to a file.
        /// </summary>
        public void SerializeBinaryToFile<T>(T entity, string fileName)
        {
            File.WriteAllBytes(fileName, Compress(SerializeBinary(entity)));
        }

        /// <summary>
        /// Reads what SerializeBinaryToFile writes.
        /// </summary>
        public T DeserializeBinaryFromFile<T>(string fileName)
        {
            return DeserializeBinary<T>(Decompress(File.ReadAllBytes(fileName)));
        }
    }
}
