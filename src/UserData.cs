/*
 * Holds the saved progress, the current level id, which UserDataManager stores as JSON.
 */
using UnityEngine;

[System.Serializable]
public class UserData
{
    public string LevelId = string.Empty;

    public void UpdateCurrentLevel(string newLevelId)
    {
        // Writes the save file only when the id actually changes.
        if(newLevelId != LevelId)
        {
            LevelId = newLevelId;
            UserDataManager.Save();
        }
    }
}
