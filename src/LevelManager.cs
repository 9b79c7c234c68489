/*
 * Tracks the player's level and leftover experience, loaded from and saved to PlayerPrefs. GainExp
 * converts experience into whole levels, and IncreaseLevel unlocks every level-gated character
 * that has been reached, flagging the unlock for GameManager and saving the data.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager levelManager;
    public int level = 1;
    public int exp;

    /// <summary>
    /// The experience that raises the level by one.
    /// </summary>
    public int levelExp;

    private void Awake()
    {
        levelManager = this;

        // Both values are loaded only when the level key exists. Otherwise level 1 with 0
        // experience is used.
        if (PlayerPrefs.HasKey("level"))
        {
            level = PlayerPrefs.GetInt("level");
            exp = PlayerPrefs.GetInt("exp");
        }
    }

    public void GainExp(int amount)
    {
        exp += amount;
        int levels = 0;
        // With levelExp 10, 3 stored and 25 gained, the total of 28 becomes 18 and then 8, giving
        // two levels.
        while (exp >= levelExp)
        {
            exp -= levelExp;
            levels++;
        }
        PlayerPrefs.SetInt("exp", exp);
        IncreaseLevel(levels);
    }

    public void IncreaseLevel(int amount)
    {
        level += amount;
        PlayerPrefs.SetInt("level", level);

        // Unlocks and DataManager.Save happen only when at least one level was gained. If several
        // characters unlock together, newCharacterID keeps the last one in list order.
        if (amount > 0)
        {
            foreach (Character character in CharacterManager.characterManager.characterList)
            {
                if (!character.unlocked && character.unlockType == CharacterManager.UnlockType.Level && level >= character.neededLevel)
                {
                    character.unlocked = true;
                    GameManager.newCharacterUnlocked = true;
                    GameManager.newCharacterID = character.id;
                }
            }
            DataManager.Save();
        }
    }
}
