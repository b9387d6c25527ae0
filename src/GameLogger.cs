/*
 * Writes a label to the Unity console, followed by an object serialized as indented JSON.
 */
using Newtonsoft.Json;
using UnityEngine;

public static class GameLogger
{
    public static void JsonLog(string label, object data)
    {
        Debug.Log(label + JsonConvert.SerializeObject(data, Formatting.Indented));
    }
}
