/*
 * Reads and writes player settings in config.json under Application.persistentDataPath, keyed by
 * each ConfigType's enum name. Every call reloads the file, and a missing file or content that is
 * not a JSON object reads as an empty object. A setting that was never written reads as true.
 */
using System.IO;
using UnityEngine;

// The player's settings (ConfigType fields: sound, music, pushes), kept in a JSON file of the data path.
public class ConfigUtil
{
    private static string s_path
    {
        get { return Application.persistentDataPath + "/config.json"; }
    }

    public static bool GetBoolField(ConfigType type)
    {
        JSONObject config = Load();
        string key = type.ToString();
        return !config.HasField(key) || config[key].boolean;
    }

    public static void ModifyField(ConfigType type, JSONObject value)
    {
        JSONObject config = Load();
        config.SetField(type.ToString(), value);
        // The whole loaded object is written back, so the other settings in the file are kept.
        File.WriteAllText(s_path, config.ToString());
    }

    private static JSONObject Load()
    {
        if (File.Exists(s_path))
        {
            JSONObject config = new JSONObject(File.ReadAllText(s_path));
            if (JSONObject.IsObject(config))
            {
                return config;
            }
        }
        return new JSONObject(JSONObject.Type.OBJECT);
    }
}
