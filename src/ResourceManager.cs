/*
 * Saves and loads simple "key: value" text files, one per storage type, under the app's persistent
 * data folder. Writing is two-step: RecordData appends lines to a shared buffer, and StoreData
 * writes that buffer to the type's file and empties it. For reading, Read loads a file into
 * parallel key and value lists. Each GetReadValue overload returns the first entry with a matching
 * key, parsed to its type, then blanks that entry so a repeated key yields its next value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Generic holder for two values in public fields; the parameterless constructor leaves both at
/// their defaults.
/// </summary>
public class Pair<X, Y>
{
    public X first;
    public Y second;

    public Pair()
    {

    }

    public Pair(X first, Y second)
    {
        this.first = first;
        this.second = second;
    }
}

public static class ResourceManager
{
    public enum TYPE_OF_STORAGE
    {
        OPTIONS, LANGUAGE, CUSTOM_DARES, NUMBER_OF_ROUNDS, IN_GAME_CATEGORY, PLAYER_NAMES, PLAYER_AVATARS
    }

    private static string dataToStore;
    private static Pair<List<string>, List<string>> dataToRead;
    static string path;

    /// <summary>
    /// Runs before the class is first used. It makes sure the folder exists and that both read
    /// lists exist, so lookups work before any Read.
    /// </summary>
    static ResourceManager()
    {
        path = Application.persistentDataPath + "/";

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        dataToStore = "";

        dataToRead = new Pair<List<string>, List<string>>();
        dataToRead.first = new List<string>();
        dataToRead.second = new List<string>();
    }

    public static void ResetWriteData()
    {
        dataToStore = "";
    }

    public static void RecordData(string key, string value)
    {
        dataToStore += key + ": " + value + "\n";
    }


    public static void RecordData(string key, float value)
    {
        dataToStore += key + ": " + value.ToString() + "\n";
    }

    public static void StoreData(ResourceManager.TYPE_OF_STORAGE typeOfStorage)
    {
        Debug.Log("nu: " + path + typeOfStorage);
        string output = GetTypeOfStorageToString(typeOfStorage);

        // The file is overwritten, not appended to. The buffer's trailing newline plus WriteLine's
        // own newline end the file with a blank line.
        using (StreamWriter sw = new StreamWriter(path + output))
        {
            sw.WriteLine(dataToStore);
        }

        dataToStore = "";
    }

    public static void ResetReadData()
    {
        dataToRead.first.Clear();
        dataToRead.second.Clear();
    }

    /// <summary>
    /// Blanked entries are not removed, so this count includes consumed values.
    /// </summary>
    public static int NumberOfReadValues()
    {
        return Mathf.Min(dataToRead.first.Count, dataToRead.second.Count);
    }

    /// <summary>
    /// Returns -1 when the key is absent or already consumed. Parsing accepts the space left after
    /// the colon.
    /// </summary>
    public static float GetReadValue(string key)
    {
        for (int i = 0; i < dataToRead.first.Count; ++i)
        {
            if (key == dataToRead.first[i])
            {
                float valueGet = float.Parse(dataToRead.second[i]);

                dataToRead.first[i] = "";
                dataToRead.second[i] = "";

                return valueGet;
            }
        }

        return -1.0f;
    }

    /// <summary>
    /// The second argument is unused and only selects this integer overload; a missing key gives
    /// -1.
    /// </summary>
    public static int GetReadValue(string key, int type)
    {
        for (int i = 0; i < dataToRead.first.Count; ++i)
        {
            if (key == dataToRead.first[i])
            {
                int valueGet = int.Parse(dataToRead.second[i]);

                dataToRead.first[i] = "";
                dataToRead.second[i] = "";

                return valueGet;
            }
        }

        return -1;
    }

    public static bool GetReadValue(string key, bool asBool)
    {
        for (int i = 0; i < dataToRead.first.Count; ++i)
        {
            if (key == dataToRead.first[i])
            {
                bool valueGet = bool.Parse(dataToRead.second[i]);

                dataToRead.first[i] = "";
                dataToRead.second[i] = "";

                return valueGet;
            }
        }

        return false;
    }

    /// <summary>
    /// The value comes back exactly as stored after the colon, including its leading space.
    /// </summary>
    public static string GetReadValue(string key, string asString)
    {
        for (int i = 0; i < dataToRead.first.Count; ++i)
        {
            if (key == dataToRead.first[i])
            {
                string valueGet = dataToRead.second[i];

                dataToRead.first[i] = "";
                dataToRead.second[i] = "";

                return valueGet;
            }
        }

        return "";
    }

    /// <summary>
    /// If the file is missing, the previously loaded lists stay in place. Reading stops at the
    /// first empty line, such as the one StoreData writes at the end.
    /// </summary>
    public static void Read(ResourceManager.TYPE_OF_STORAGE typeOfStorage)
    {
        string output = GetTypeOfStorageToString(typeOfStorage);

        if (Directory.Exists(path) && File.Exists(path + output))
        {
            List<string> keys = new List<string>();
            List<string> values = new List<string>();

            using (StreamReader sr = new StreamReader(path + output))
            {
                string line = "";

                while ((line = sr.ReadLine()) != null && line != "")
                {
                    // Splits at the first ':' only, so a value may itself contain ':'.
                    string[] split = line.Split(new char[] { ':' }, 2);
                    for (int i = 0; i < split.Length; i += 2)
                    {
                        string key = split[i];
                        string value = split[i + 1];
                        if (key != "" && value != "")
                        {
                            keys.Add(key);
                            values.Add(value);
                        }
                    }
                }
            }

            dataToRead = new Pair<List<string>, List<string>>(keys, values);
        }
    }

    /// <summary>
    /// Each file is named after its enum member; "other" only covers values outside the enum.
    /// </summary>
    private static string GetTypeOfStorageToString(ResourceManager.TYPE_OF_STORAGE typeOfStorage)
    {
        switch (typeOfStorage)
        {
            case ResourceManager.TYPE_OF_STORAGE.OPTIONS:
                return "OPTIONS";

            case ResourceManager.TYPE_OF_STORAGE.LANGUAGE:
                return "LANGUAGE";

            case ResourceManager.TYPE_OF_STORAGE.CUSTOM_DARES:
                return "CUSTOM_DARES";

            case ResourceManager.TYPE_OF_STORAGE.NUMBER_OF_ROUNDS:
                return "NUMBER_OF_ROUNDS";

            case ResourceManager.TYPE_OF_STORAGE.IN_GAME_CATEGORY:
                return "IN_GAME_CATEGORY";

            case ResourceManager.TYPE_OF_STORAGE.PLAYER_NAMES:
                return "PLAYER_NAMES";

            case ResourceManager.TYPE_OF_STORAGE.PLAYER_AVATARS:
                return "PLAYER_AVATARS";
        }

        return "other";
    }

}
