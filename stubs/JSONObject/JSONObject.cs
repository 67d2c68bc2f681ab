// Stand-in for the JSONObject plug-in: parsing text into a tree with type, GetField and IsNumber, on System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public double n;
    public bool b;

    JSONObject() { }

    /// <summary>
    /// Parses str. Text that is not JSON gives a NULL object. maxDepth, storeExcessLevels and strict are
    /// accepted for the caller's form; the whole text is always parsed.
    /// </summary>
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        if (string.IsNullOrEmpty(str)) return;
        try
        {
            using (var doc = JsonDocument.Parse(str))
            {
                Fill(this, doc.RootElement);
            }
        }
        catch (JsonException)
        {
            type = Type.NULL;
        }
    }

    public bool IsNumber { get { return type == Type.NUMBER; } }

    /// <summary>The value under name in an object, or null when absent or not an object.</summary>
    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT) return null;
        int i = keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }

    static void Fill(JSONObject o, JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                o.type = Type.OBJECT;
                o.keys = new List<string>();
                o.list = new List<JSONObject>();
                foreach (var p in e.EnumerateObject())
                {
                    var child = new JSONObject();
                    Fill(child, p.Value);
                    o.keys.Add(p.Name);
                    o.list.Add(child);
                }
                break;
            case JsonValueKind.Array:
                o.type = Type.ARRAY;
                o.list = new List<JSONObject>();
                foreach (var item in e.EnumerateArray())
                {
                    var child = new JSONObject();
                    Fill(child, item);
                    o.list.Add(child);
                }
                break;
            case JsonValueKind.String:
                o.type = Type.STRING;
                o.str = e.GetString();
                break;
            case JsonValueKind.Number:
                o.type = Type.NUMBER;
                o.n = e.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                o.type = Type.BOOL;
                o.b = e.ValueKind == JsonValueKind.True;
                break;
            default:
                o.type = Type.NULL;
                break;
        }
    }
}
