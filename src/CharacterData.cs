/*
 * Serializable records of each character's id, unlock state, unlock type and costs, gathered into
 * one list so JsonUtility can save and load them as a single object.
 */
using System.Collections.Generic;

[System.Serializable]
public class CharacterData
{
    public int id;
    public bool unlocked;
    public CharacterManager.UnlockType unlockType;
    public int goldCost;
    public int remainingRewardedCost;
    public int neededLevel;
}

public class CharacterProgressData
{
    public List<CharacterData> characterDatas = new List<CharacterData>();
}
