using System;
using UnityEngine;

/// <summary>
/// Stores progress in PlayerPrefs as comma-joined strings under fixed keys.
/// </summary>
public static class SaveLoadController {

    // saves down all the progress
    public static void SaveGame()
    {
        SaveOptions();

        // save the current level
        PlayerPrefs.SetString("level", GameState.CurrentLevelName);

        // save all the unlocked areas
        string areaString = string.Empty;
        // Only true entries are saved; on load every listed area is unlocked.
        foreach (string area in GameState.UnlockedAreas.Keys)
        {
            if (GameState.UnlockedAreas[area])
            {
                areaString += area + ",";
            }
        }
        // Written even when empty, so areas locked again since the last save stay locked.
        if (!string.IsNullOrEmpty(areaString))
        {
            // Drops the trailing comma: "a,b," becomes "a,b".
            areaString = areaString.Substring(0, areaString.Length - 1);
        }
        PlayerPrefs.SetString("unlocked_areas", areaString);

        // collected items!
        string itemString = string.Empty;
        foreach (string item in GameState.Items)
        {
            itemString += item + ",";
        }
        if (!string.IsNullOrEmpty(itemString))
        {
            itemString = itemString.Substring(0, itemString.Length - 1);
            PlayerPrefs.SetString("collected_items", itemString);
        }

        // unlocked characters!
        string charString = string.Empty;
        foreach (CharacterName character in GameState.UnlockedCharacters.Keys)
        {
            if (GameState.UnlockedCharacters[character])
            {
                // Characters are saved as their enum numbers, so reordering CharacterName changes
                // what loads.
                charString += ((int)character)+",";
            }
        }
        if (!string.IsNullOrEmpty(charString))
        {
            charString = charString.Substring(0, charString.Length - 1);
        }
        PlayerPrefs.SetString("unlocked_chars", charString);

        // save the current score!
        PlayerPrefs.SetInt("score", GameState.Score);

        // canon events!
        string objString = string.Empty;
        if (GameState.ObjectsAlreadySpawned.Count > 0)
        {
            foreach (string item in GameState.ObjectsAlreadySpawned)
            {
                objString += item + ",";
            }
            objString = objString.Substring(0, objString.Length - 1);
        }
        // Always written, even empty, so a save with no recorded objects clears the old list.
        PlayerPrefs.SetString("play_once_objs", objString);
    }

    // saves down options
    public static void SaveOptions()
    {
        // options
        PlayerPrefs.SetInt("volume", GameState.Volume);
        PlayerPrefs.SetInt("brightness", GameState.Brightness);
    }

    // checks if saved options are even a thing
    public static bool DoSavedOptionsExist()
    {
        // Only volume is checked; brightness is assumed to have been saved with it.
        return PlayerPrefs.HasKey("volume");
    }

    // loads saved options (if present
    public static void LoadSavedOptions()
    {
        GameState.Volume = PlayerPrefs.GetInt("volume");
        GameState.Brightness = PlayerPrefs.GetInt("brightness");
    }

    // checks if there is a save file currently existing
    public static bool DoesSaveFileExist()
    {
        // A save counts as existing only when the level key is set and not empty.
        return !string.IsNullOrEmpty(PlayerPrefs.GetString("level", string.Empty));
    }

    // loads the game!
    public static void LoadGame()
    {
        // load current level
        GameState.CurrentLevelName = PlayerPrefs.GetString("level");

        // load all the unlocked stuffs
        string areaString = PlayerPrefs.GetString("unlocked_areas", string.Empty);
        if (!string.IsNullOrEmpty(areaString))
        {
            string[] areas = areaString.Split(',');
            foreach (string area in areas)
            {
                GameState.UnlockLevel(area);
            }
        }

        // all the items THAT WERE COLLECTED
        string itemString = PlayerPrefs.GetString("collected_items", string.Empty);
        if (!string.IsNullOrEmpty(itemString))
        {
            string[] items = itemString.Split(',');
            foreach (string item in items)
            {
                GameState.GainItem(item);
            }
        }

        // unlockedcharacters
        string charString = PlayerPrefs.GetString("unlocked_chars", string.Empty);
        if (!string.IsNullOrEmpty(charString))
        {
            string[] characters = charString.Split(',');
            foreach (string character in characters)
            {
                // Each entry must be a whole number; anything else makes Convert throw.
                GameState.UnlockCharacter((CharacterName) Convert.ToInt32(character));
            }
        }

        // current score
        GameState.SetScore(PlayerPrefs.GetInt("score", 0));

        // play once objects that already spawned
        string objString = PlayerPrefs.GetString("play_once_objs", string.Empty);
        // Splitting an empty string gives one empty entry, so an empty string gets added to the
        // set.
        string[] objs = objString.Split(',');
        foreach (string obj in objs)
        {
            // Existing entries are not cleared first, so loading adds to whatever is already
            // recorded.
            GameState.ObjectsAlreadySpawned.Add(obj);
        }
    }

    // erases save data (useful, am i right?)
    public static void ClearSaveData()
    {
        // Play-once objects and options are left behind; every save writes play-once objects anew.
        PlayerPrefs.DeleteKey("level");
        PlayerPrefs.DeleteKey("unlocked_areas");
        PlayerPrefs.DeleteKey("collected_items");
        PlayerPrefs.DeleteKey("unlocked_chars");
        PlayerPrefs.DeleteKey("score");
    }
}
