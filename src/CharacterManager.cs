/*
 * Holds the character roster and registers itself statically, loading saved data during Awake. It
 * finds entries by id, dresses a model with a character's mesh, texture and lock shading, and
 * picks the last playable character, saving its id as CurrentSkin. A coroutine shows an unlock
 * notification for a set time. Character is the serializable entry, with constructors that copy a
 * template or rebuild an entry from saved data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    public static CharacterManager characterManager;

    public enum UnlockType
    {
        Gold,
        Rewarded,
        Level
    }

    public List<Character> characterList;
    /// <summary>
    /// An index into characterList, not a character id.
    /// </summary>
    public int listIndex;
    public GameObject previewCharacter;
    public Character lastPlayableCharacter;
    public int firstCharacter;

    [Header("Notification")]
    public GameObject unlockNotification;
    public float notificationTime;

    private void Awake()
    {
        characterManager = this;
        // The static field is assigned before DataManager.Load runs.
        DataManager.Load();
    }

    public int SetListIndexFromID(int id)
    {
        // Returns −1 when no character has the id.
        return characterList.FindIndex(character => character.id == id);
    }

    public void SetCharacter(GameObject target, Character character)
    {
        // Child 1 of the target must carry the SkinnedMeshRenderer, which is where Scenes.Dressed
        // puts the Mesh child.
        SkinnedMeshRenderer skinnedMeshRenderer = target.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>();
        skinnedMeshRenderer.sharedMesh = character.mesh;
        skinnedMeshRenderer.material.mainTexture = character.texture;
        // The shader threshold is 1 for unlocked characters and 0 for locked ones.
        skinnedMeshRenderer.material.SetFloat("_LockedThreshold", character.unlocked ? 1 : 0);
    }

    public void SetPlayerCharacter(GameObject player, Character character)
    {
        SetCharacter(player, character);
    }

    public void SetAICharacter(GameObject ai, Character character)
    {
        SetCharacter(ai, character);
    }

    public void SetLastPlayableCharacter()
    {
        if (characterList[listIndex].unlocked)
        {
            lastPlayableCharacter = characterList[listIndex];
        }
        else
        {
            // A locked selection falls back to the character whose id equals firstCharacter.
            lastPlayableCharacter = characterList[SetListIndexFromID(firstCharacter)];
        }
        // The id is saved, not the list index.
        PlayerPrefs.SetInt("CurrentSkin", lastPlayableCharacter.id);
    }

    /// <summary>
    /// Must be run with StartCoroutine. It dresses the preview, then hides the notification after
    /// notificationTime seconds.
    /// </summary>
    public IEnumerator CharacterUnlockedNotification(int id)
    {
        SetCharacter(previewCharacter, characterList[SetListIndexFromID(id)]);
        unlockNotification.SetActive(true);
        yield return new WaitForSeconds(notificationTime);
        unlockNotification.SetActive(false);
    }

    public void TurnLockedImagesOff()
    {
        UIManager.uiManager.lockedImages.SetActive(false);
    }

    public void SetCharacterToIdle()
    {
        previewCharacter.GetComponent<Animator>().SetTrigger("idle");
    }
}

[System.Serializable]
public class Character
{
    public int id;
    public bool unlocked;
    public CharacterManager.UnlockType unlockType;
    public int goldCost;
    public int rewardedCost;
    public int neededLevel;

    public Mesh mesh;
    public Texture texture;

    public Character()
    {
    }

    /// <summary>
    /// Mesh and Texture are reference types, so the copy shares the same assets.
    /// </summary>
    public Character(Character character)
    {
        this.id = character.id;
        this.unlocked = character.unlocked;
        this.unlockType = character.unlockType;
        this.goldCost = character.goldCost;
        this.rewardedCost = character.rewardedCost;
        this.neededLevel = character.neededLevel;
        this.mesh = character.mesh;
        this.texture = character.texture;
    }

    /// <summary>
    /// Unlock state and costs come from the saved data, with remainingRewardedCost becoming
    /// rewardedCost, while mesh and texture come from the template.
    /// </summary>
    public Character(CharacterData characterData, Character character)
    {
        this.id = characterData.id;
        this.unlocked = characterData.unlocked;
        this.unlockType = characterData.unlockType;
        this.goldCost = characterData.goldCost;
        this.rewardedCost = characterData.remainingRewardedCost;
        this.neededLevel = characterData.neededLevel;
        this.mesh = character.mesh;
        this.texture = character.texture;
    }
}
