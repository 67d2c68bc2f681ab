/*
 * Works around JsonUtility's lack of support for top-level arrays. FromJson wraps array text as
 * {"Items":...} and returns the T[] field; any other text is parsed directly as T. The caller
 * casts the returned object to T[] or T. arrayToJson does the reverse: it serializes the wrapper
 * and strips the outer {"Items": and the final } with anchored regexes.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public static class JsonHelper {
    public static object FromJson<T>(string json) {
        // Only the very first character is tested, so an array preceded by whitespace takes the
        // object path.
        if( json.StartsWith( "[" ) )
        {
            json = "{\"Items\":" + json + "}";
            Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
            return wrapper.Items;
        }
        else
        {
            return JsonUtility.FromJson<T>(json);
        }
    }

        public static string arrayToJson<T>(T[] array) {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        string json = JsonUtility.ToJson(wrapper);
        json = Regex.Replace(json, "^\\{\"Items\":", string.Empty);
        json = Regex.Replace(json, "\\}$", string.Empty);
        return json;
    }

    [System.Serializable]
    private class Wrapper<T> {
        /// <summary>
        /// The field name must stay Items to match the text added in FromJson and removed in
        /// arrayToJson.
        /// </summary>
        public T[] Items;
    }
}
