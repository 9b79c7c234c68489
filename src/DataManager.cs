/*
 * Stores the character list in PlayerPrefs as JSON and rebuilds it from there. On Start it
 * reapplies the saved skin to the preview character, then asks CharacterManager for the last
 * playable character. Save copies each Character's id, unlock flag, unlock type and costs into a
 * CharacterProgressData and writes it under the "CharacterData" key. Load reads that key and
 * replaces CharacterManager.characterList with the unlocked characters sorted by id, followed by
 * the locked ones in saved order.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataManager : MonoBehaviour
{

    void Start()
    {
        if (PlayerPrefs.HasKey("CurrentSkin"))
        {
            // The saved value goes through SetListIndexFromID, and the result is used as an index
            // into characterList on the next line.
            CharacterManager.characterManager.listIndex = CharacterManager.characterManager.SetListIndexFromID(PlayerPrefs.GetInt("CurrentSkin"));
            CharacterManager.characterManager.SetCharacter(CharacterManager.characterManager.previewCharacter, CharacterManager.characterManager.characterList[CharacterManager.characterManager.listIndex]);
        }

        // Runs whether or not a skin was saved.
        CharacterManager.characterManager.SetLastPlayableCharacter();      
    }


    void Update()
    {
        //DebugEvents
        if (Input.GetKeyDown(KeyCode.A))
        {
            // Debug keys: A saves and B loads, in any build that includes this component.
            Save();
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            Load();
        }

    }

    public static void Save()
    {        
        CharacterProgressData characterProgressData = new CharacterProgressData();
        for (int i = 0; i < CharacterManager.characterManager.characterList.Count; i++)
        {
            // The Character's rewardedCost is stored under the differently named field
            // remainingRewardedCost.
            CharacterData characterData = new CharacterData
            {
                id = CharacterManager.characterManager.characterList[i].id,
                unlocked = CharacterManager.characterManager.characterList[i].unlocked,
                unlockType = CharacterManager.characterManager.characterList[i].unlockType,
                goldCost = CharacterManager.characterManager.characterList[i].goldCost,
                remainingRewardedCost = CharacterManager.characterManager.characterList[i].rewardedCost,
                neededLevel = CharacterManager.characterManager.characterList[i].neededLevel
            };
            characterProgressData.characterDatas.Add(characterData);
        }
        // The second argument turns on pretty printing, so the stored string is indented,
        // multi-line JSON.
        string json = JsonUtility.ToJson(characterProgressData, true);
        PlayerPrefs.SetString("CharacterData", json);
    }
    /// <summary>
    /// Writes the given string as-is under the same key and overwrites any earlier save without
    /// checking it.
    /// </summary>
    public static void Save(string characterListJson)
    {
        PlayerPrefs.SetString("CharacterData", characterListJson);
    }


    public static void Load()
    {
        // With nothing saved, characterList stays as it was set up in the scene.
        if (!PlayerPrefs.HasKey("CharacterData"))
        {
            return;
        }
        CharacterProgressData characterProgressData = JsonUtility.FromJson<CharacterProgressData>(PlayerPrefs.GetString("CharacterData"));     
        
        List<Character> unlockedCharacterNotOrder = new List<Character>();
        List<Character> lockedCharacterList = new List<Character>();
        for (int i = 0; i < characterProgressData.characterDatas.Count; i++)
        {
            if (characterProgressData.characterDatas[i].unlocked)
            {
                // The lookup runs against the current characterList, which is why that list is
                // cleared only after this loop. Each rebuilt Character merges the saved record
                // with the matching in-scene entry.
                int listIndex = CharacterManager.characterManager.SetListIndexFromID(characterProgressData.characterDatas[i].id);
                Character character = new Character(characterProgressData.characterDatas[i], CharacterManager.characterManager.characterList[listIndex]);
                unlockedCharacterNotOrder.Add(character);
            }
            else
            {
                int listIndex = CharacterManager.characterManager.SetListIndexFromID(characterProgressData.characterDatas[i].id);
                Character character = new Character(characterProgressData.characterDatas[i], CharacterManager.characterManager.characterList[listIndex]);
                lockedCharacterList.Add(character);
            }
        }
        //For ordering
        unlockedCharacterNotOrder.Sort((p1, p2) => p1.id.CompareTo(p2.id));
        // For example, saved ids [3 unlocked, 1 locked, 2 unlocked] become [2, 3, 1]: unlocked
        // characters are sorted, and locked ones keep their saved order.
        CharacterManager.characterManager.characterList.Clear();
        foreach (Character character in unlockedCharacterNotOrder)
        {
            // Forces the flag on the object that is about to be copied, so every entry in the
            // first group reads as unlocked.
            character.unlocked = true;            
            CharacterManager.characterManager.characterList.Add(new Character(character));
        }
        foreach (Character character in lockedCharacterList)
        {           
            CharacterManager.characterManager.characterList.Add(new Character(character));
        }
        unlockedCharacterNotOrder.Clear();
        lockedCharacterList.Clear();
    }

}
