/*
 * Loads and saves the UserData in a JSON file under Application.persistentDataPath, kept in a
 * static field. Load must run before UserData is used. LevelChanger calls it in Awake. A missing
 * file, a JSON parse failure or a null result all fall back to a fresh UserData.
 */
using UnityEngine;
using System.IO;

public class UserDataManager
{
    public static string SaveDataPath = "savedData.px";

    public static void Save()
    {
        File.WriteAllText(GetFileName(), JsonUtility.ToJson(UserData));
    }

    public static void Clear()
    {
        UserData = new UserData();
        Save();
    }

    public static void Load()
    {
        if (File.Exists(GetFileName()))
        {
            try
            {
                // Bad JSON makes JsonUtility throw ArgumentException, which is caught here. An
                // empty file gives null, which is handled below.
                UserData = JsonUtility.FromJson<UserData>(File.ReadAllText(GetFileName()));
            }
            catch (System.ArgumentException)
            {
                UserData = null;
            }

            if (UserData == null)
            {
                UserData = new UserData();
            }
        }
        else
        {
            UserData = new UserData();
        }
    }

    public static string GetFileName()
    {
        return string.Format("{0}/{1}", Application.persistentDataPath, SaveDataPath);
    }

    public static UserData UserData;
}
