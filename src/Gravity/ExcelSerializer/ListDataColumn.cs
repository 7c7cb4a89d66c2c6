using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Gravity.ExcelSerializer
{
    /// <summary>
    /// A table column that holds one value per row (level), starting at row <see cref="rowStart"/>.
    /// A row outside the list answers <see cref="defaultValue"/>; with no default it answers the
    /// nearest row of the list.
    /// JSON: a single value (the default), an array of values (rows from 0), or
    /// { "defaultValue": v, "rowStart": n, "valueList": [ ... ] }.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(DataColumnJsonConverter))]
    public class ListDataColumn<T> : IJsonDataColumn where T : struct
    {
        public T? defaultValue;
        public int rowStart;
        public List<T> valueList = new List<T>();

        public T GetValue(int row)
        {
            // Rows are relative to rowStart. With rowStart 1 and [10, 20, 30], row 1 gives 10 and
            // row 3 gives 30.
            int index = row - rowStart;
            if (valueList != null && index >= 0 && index < valueList.Count)
            {
                return valueList[index];
            }

            // A default, when set, wins over clamping for every row outside the list.
            if (defaultValue.HasValue)
            {
                return defaultValue.Value;
            }

            // An empty list with no default gives default(T), e.g. 0.
            if (valueList == null || valueList.Count == 0)
            {
                return default(T);
            }

            // Clamped to the nearest end. In the example above, row 0 gives 10 and row 7 gives 30.
            return index < 0 ? valueList[0] : valueList[valueList.Count - 1];
        }

        void IJsonDataColumn.ReadJson(JToken token, JsonSerializer serializer)
        {
            valueList = new List<T>();
            if (token.Type == JTokenType.Array)
            {
                // The array form always starts at row 0 and leaves defaultValue unchanged.
                rowStart = 0;
                valueList = token.ToObject<List<T>>(serializer);
            }
            else if (token.Type == JTokenType.Object && DataColumnJsonConverter.IsColumnObject(token, "valueList"))
            {
                var obj = (JObject)token;
                var def = DataColumnJsonConverter.Field(obj, "defaultValue");
                defaultValue = def == null || def.Type == JTokenType.Null ? (T?)null : def.ToObject<T>(serializer);
                var start = DataColumnJsonConverter.Field(obj, "rowStart");
                // A missing rowStart means 0.
                rowStart = start == null ? 0 : start.Value<int>();
                var list = DataColumnJsonConverter.Field(obj, "valueList");
                if (list != null && list.Type == JTokenType.Array)
                {
                    valueList = list.ToObject<List<T>>(serializer);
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
            obj["defaultValue"] = defaultValue.HasValue ? JToken.FromObject(defaultValue.Value, serializer) : JValue.CreateNull();
            obj["rowStart"] = rowStart;
            // A null list is written as [], so it reads back as an empty list.
            obj["valueList"] = JToken.FromObject(valueList ?? new List<T>(), serializer);
            return obj;
        }
    }
}
