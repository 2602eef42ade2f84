using UnityEngine;

public static class SPlayerPrefs
{
    // Every value is kept as a string, so GetString tells whether a key was ever set.
    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static int GetInt(string key)
    {
        int value;
        int.TryParse(PlayerPrefs.GetString(key), out value);
        return value;
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }
}
