namespace Gravity.IxvoVia
{
    /// <summary>
    /// The ToJson/FromJson extension methods (`config.ToJson()`, `json.FromJson&lt;T&gt;()`), on Gravity.JsonExtension.
    /// The extensions live here only, so a file importing both Gravity and Gravity.IxvoVia finds one of each.
    /// </summary>
    public static class JsonExtension
    {
        public static string ToJson(this object obj)
        {
            return Gravity.JsonExtension.ToJson(obj);
        }

        public static T FromJson<T>(this string json)
        {
            return Gravity.JsonExtension.FromJson<T>(json);
        }
    }
}
