/*
 * Each getter calls Get, which reloads and reparses the settings resource on every call, and
 * returns the caller's default when Get gives null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Reads the JSON object in the "settings" resource; a missing file or key gives the default.
public static class Settings
{
    public static int GetInt(string key, int defaultValue)
    {
        object value = Get(key);
        // A value that is present but cannot convert makes Convert throw instead of giving the
        // default.
        return value == null ? defaultValue : Convert.ToInt32(value);
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        object value = Get(key);
        return value == null ? defaultValue : Convert.ToBoolean(value);
    }

    static object Get(string key)
    {
        TextAsset data = Resources.Load("settings") as TextAsset;
        // A resource whose top level is not a JSON object leaves dic null, so every key gets its
        // default.
        var dic = data == null ? null : MiniJSON.Json.Deserialize(data.text) as Dictionary<string, object>;
        object value = null;
        if (dic != null)
        {
            dic.TryGetValue(key, out value);
        }
        return value;
    }
}
