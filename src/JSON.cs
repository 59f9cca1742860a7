using UnityEngine;

/// <summary>
/// JSON text of serializable objects, through JsonUtility.
/// </summary>
public static class JSON {
    public static T Parse<T>(string json) {
        return JsonUtility.FromJson<T>(json);
    }

    public static string Stringify(object obj,bool pretty = false) {
        return JsonUtility.ToJson(obj,pretty);
    }
}
