using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Gravity.ExcelSerializer
{
    /// <summary>
    /// A column that reads itself from, and writes itself to, the JSON form of a table.
    /// </summary>
    internal interface IJsonDataColumn
    {
        void ReadJson(JToken token, JsonSerializer serializer);
        JToken WriteJson(JsonSerializer serializer);
    }

    /// <summary>
    /// Reads and writes the column types (ListDataColumn, ObjectListDataColumn, DataColumn,
    /// ObjectDataColumn, FloatDataColumn) in their plain JSON forms; each column class says which.
    /// </summary>
    public class DataColumnJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(IJsonDataColumn).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var token = JToken.Load(reader);
            var column = (IJsonDataColumn)Activator.CreateInstance(objectType);
            column.ReadJson(token, serializer);
            return column;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            ((IJsonDataColumn)value).WriteJson(serializer).WriteTo(writer);
        }

        internal static JToken Field(JObject obj, string name)
        {
            return obj.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }

        // An object is a column's own form when it carries one of the column's field names;
        // otherwise it is a single value of an object column (its default).
        internal static bool IsColumnObject(JToken token, string listName)
        {
            var obj = token as JObject;
            return obj != null && (Field(obj, listName) != null || Field(obj, "defaultValue") != null || Field(obj, "rowStart") != null);
        }

        internal static List<TEntry> ReadEntries<TEntry>(JToken array, JsonSerializer serializer, Func<int, int, JToken, TEntry> make)
        {
            var list = new List<TEntry>();
            foreach (var item in array)
            {
                var obj = item as JObject;
                if (obj == null)
                {
                    continue;
                }

                var start = Field(obj, "rowStart");
                var end = Field(obj, "rowEnd");
                int rowStart = start == null ? 0 : start.Value<int>();
                int rowEnd = end == null ? rowStart : end.Value<int>();
                list.Add(make(rowStart, rowEnd, Field(obj, "value") ?? JValue.CreateNull()));
            }
            return list;
        }
    }
}
