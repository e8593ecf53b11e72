// Stand-in for the JSONObject plug-in: parses JSON text (handed on to System.Text.Json) into a tree of
// JSONObject nodes. Objects keep every key in file order, repeated keys included, with their values in
// the parallel list.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    /// <summary>
    /// Values of an object (parallel to keys) or elements of an array; empty for other values.
    /// </summary>
    public List<JSONObject> list = new List<JSONObject>();

    /// <summary>
    /// Keys of an object, one per value in file order; null for arrays and other values.
    /// </summary>
    public List<string> keys;

    /// <summary>
    /// The value of a string; null otherwise.
    /// </summary>
    public string str;

    /// <summary>
    /// The value of a number; 0 otherwise.
    /// </summary>
    public float n;

    /// <summary>
    /// The first value with that key, or null when there is none (or this is not an object).
    /// </summary>
    public JSONObject this[string key]
    {
        get
        {
            if (keys == null)
            {
                return null;
            }
            int index = keys.IndexOf(key);
            return index >= 0 ? list[index] : null;
        }
    }

    /// <summary>
    /// Returns null when the text does not parse. maxDepth and storeExcessLevels are accepted for the
    /// callers' sake and not used; strict refuses comments and trailing commas.
    /// </summary>
    public static JSONObject Create(string text, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        JsonDocumentOptions options = new JsonDocumentOptions();
        if (!strict)
        {
            options.AllowTrailingCommas = true;
            options.CommentHandling = JsonCommentHandling.Skip;
        }

        try
        {
            using (JsonDocument document = JsonDocument.Parse(text, options))
            {
                return FromElement(document.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static JSONObject FromElement(JsonElement element)
    {
        JSONObject result = new JSONObject();
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                result.keys = new List<string>();
                // Enumerating the object yields repeated property names as they appear.
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    result.keys.Add(property.Name);
                    result.list.Add(FromElement(property.Value));
                }
                break;
            case JsonValueKind.Array:
                foreach (JsonElement item in element.EnumerateArray())
                {
                    result.list.Add(FromElement(item));
                }
                break;
            case JsonValueKind.String:
                result.str = element.GetString();
                break;
            case JsonValueKind.Number:
                double value;
                if (element.TryGetDouble(out value))
                {
                    result.n = (float)value;
                }
                break;
        }
        return result;
    }
}
