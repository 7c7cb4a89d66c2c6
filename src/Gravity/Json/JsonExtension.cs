/*
 * Thin wrappers over Newtonsoft.Json that turn objects into JSON text or BSON bytes and back. The
 * plain pair uses the default settings. The WithTypeName pair shares one settings object with
 * TypeNameHandling.Auto, so text from ToJsonWithTypeName should be read with FromJsonWithTypeName
 * to get the concrete types back. The BSON pair maps null to null in both directions.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

namespace Gravity
{
    /// <summary>JSON and BSON conversion of objects, on Newtonsoft.Json.</summary>
    public static class JsonExtension
    {
        /// <summary>
        /// With Auto, a "$type" entry is written only where a value's runtime type differs from its
        /// declared type. Both type-name methods use this one settings object.
        /// </summary>
        private static readonly JsonSerializerSettings typeNameSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static string ToJson(object obj, Formatting formatting, params JsonConverter[] converters)
        {
            return JsonConvert.SerializeObject(obj, formatting, converters);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static object FromJson(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type);
        }

        /// <summary>JSON that keeps the runtime types of the object's members ("$type"), for FromJsonWithTypeName.</summary>
        public static string ToJsonWithTypeName(object obj)
        {
            // Declaring the root as object makes Auto record the root's own type too, because any
            // concrete type differs from object.
            return JsonConvert.SerializeObject(obj, typeof(object), typeNameSettings);
        }

        public static T FromJsonWithTypeName<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, typeNameSettings);
        }

        /// <summary>The object as BSON, or null for null.</summary>
        public static byte[] ToBson(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            using (var stream = new MemoryStream())
            {
                using (var writer = new BsonWriter(stream))
                {
                    // The inner using ends before ToArray, so the writer has finished the document
                    // before the bytes are copied. MemoryStream.ToArray still works after the
                    // stream is closed.
                    JsonSerializer.CreateDefault().Serialize(writer, obj);
                }
                return stream.ToArray();
            }
        }

        public static object FromBson(byte[] bson, Type type)
        {
            // Null bytes give null without creating a reader, which matches the null result of
            // ToBson.
            if (bson == null)
            {
                return null;
            }
            using (var stream = new MemoryStream(bson))
            {
                using (var reader = new BsonReader(stream))
                {
                    return JsonSerializer.CreateDefault().Deserialize(reader, type);
                }
            }
        }
    }
}
