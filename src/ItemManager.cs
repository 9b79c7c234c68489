/*
 * Holds an empty ItemManager behaviour and an Item record. An Item has an owning character id, its
 * own id, unlock state, unlock type and costs, plus a mesh, texture and offset.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
public class Item
{
    public int characterID;
    public int id;

    public bool unlocked;
    public CharacterManager.UnlockType unlockType;
       
    public Mesh mesh;
    public Texture texture;
    public Vector3 offset;

    public int goldCost;
    public int rewardedCost;
    public int neededLevel;

    /// <summary>
    /// Mesh and Texture are reference types, so the copy shares the same assets; only the value
    /// fields are independent.
    /// </summary>
    public Item(Item item)
    {
        this.characterID = item.characterID;
        this.id = item.id;
        this.unlocked = item.unlocked;
        this.unlockType = item.unlockType;
        this.mesh = item.mesh;
        this.texture = item.texture;
        this.offset = item.offset;
        this.goldCost = item.goldCost;
        this.rewardedCost = item.rewardedCost;
        this.neededLevel = item.neededLevel;
    }
}
