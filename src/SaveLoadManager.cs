using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the game's save as JSON in one file under Application.persistentDataPath.
/// </summary>
public static class SaveLoadManager
{
    static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "gamedata.json"); }
    }

    public static void SaveDate(GameData data)
    {
        File.WriteAllText(SavePath, JsonUtility.ToJson(data));
    }

    /// <summary>
    /// Writes the new-game data only when there is no save yet, so progress survives a restart.
    /// </summary>
    public static void SaveDefualtData(GameData data)
    {
        if (!File.Exists(SavePath))
        {
            SaveDate(data);
        }
    }

    public static GameData LoadData()
    {
        return JsonUtility.FromJson<GameData>(File.ReadAllText(SavePath));
    }
}
