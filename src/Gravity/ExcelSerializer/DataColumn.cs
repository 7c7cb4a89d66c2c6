using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Gravity.ExcelSerializer
{
    /// <summary>
    /// A table column that holds one value per range of rows: each entry covers the rows
    /// rowStart..rowEnd (both included). A row that no entry covers answers <see cref="defaultValue"/>.
    /// JSON: a single value (the default), an array of entries
    /// [ { "rowStart": a, "rowEnd": b, "value": v }, ... ], or
    /// { "defaultValue": v, "entryList": [ ...entries ] }.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(DataColumnJsonConverter))]
    public class DataColumn<T> : IJsonDataColumn where T : struct
    {
        [Serializable]
        public struct Entry
        {
            public int rowStart;
            public int rowEnd;
            public T value;
        }

        public T? defaultValue;
        public List<Entry> entryList = new List<Entry>();

        public T GetValue(int row)
        {
            if (entryList != null)
            {
                for (int i = 0; i < entryList.Count; i++)
                {
                    // Ranges include both ends; an entry 3..5 covers rows 3, 4 and 5. With
                    // overlapping ranges the earlier entry wins, and an entry with rowStart above
                    // rowEnd matches nothing.
                    if (row >= entryList[i].rowStart && row <= entryList[i].rowEnd)
                    {
                        return entryList[i].value;
                    }
                }
            }

            // With neither an entry nor a default, the result is default(T), e.g. 0 for float.
            return defaultValue.HasValue ? defaultValue.Value : default(T);
        }

        void IJsonDataColumn.ReadJson(JToken token, JsonSerializer serializer)
        {
            // Entries are always reset. The array form leaves defaultValue as it was.
            entryList = new List<Entry>();
            if (token.Type == JTokenType.Array)
            {
                entryList = DataColumnJsonConverter.ReadEntries(token, serializer, (s, e, v) => new Entry { rowStart = s, rowEnd = e, value = v.ToObject<T>(serializer) });
            }
            else if (token.Type == JTokenType.Object && DataColumnJsonConverter.IsColumnObject(token, "entryList"))
            {
                var obj = (JObject)token;
                var def = DataColumnJsonConverter.Field(obj, "defaultValue");
                // A missing or null defaultValue means no default.
                defaultValue = def == null || def.Type == JTokenType.Null ? (T?)null : def.ToObject<T>(serializer);
                var list = DataColumnJsonConverter.Field(obj, "entryList");
                // A missing entryList leaves the column with no entries.
                if (list != null && list.Type == JTokenType.Array)
                {
                    entryList = DataColumnJsonConverter.ReadEntries(list, serializer, (s, e, v) => new Entry { rowStart = s, rowEnd = e, value = v.ToObject<T>(serializer) });
                }
            }
            else if (token.Type != JTokenType.Null)
            {
                defaultValue = token.ToObject<T>(serializer);
            }
        }

        JToken IJsonDataColumn.WriteJson(JsonSerializer serializer)
        {
            var obj = new JObject();
            // Always written in object form, even for a bare default. A missing default is written
            // as null, so it reads back as none.
            obj["defaultValue"] = defaultValue.HasValue ? JToken.FromObject(defaultValue.Value, serializer) : JValue.CreateNull();
            var list = new JArray();
            if (entryList != null)
            {
                foreach (var entry in entryList)
                {
                    list.Add(new JObject
                    {
                        { "rowStart", entry.rowStart },
                        { "rowEnd", entry.rowEnd },
                        { "value", JToken.FromObject(entry.value, serializer) },
                    });
                }
            }
            obj["entryList"] = list;
            return obj;
        }
    }

    /// <summary>
    /// A float column by row ranges (a non-generic DataColumn&lt;float&gt;, as the inspector keeps it).
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(DataColumnJsonConverter))]
    public class FloatDataColumn : DataColumn<float>
    {
    }
}
