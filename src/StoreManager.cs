/*
 * Hides a store item kind's "new" badge, reached through a static handle set on Awake; each enum
 * value's number indexes the badge list.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreManager : MonoBehaviour
{
    public static StoreManager storeManager;

    public enum NewItemType
    {
        Skin,
        Ball,
        Dance
    }

    /// <summary>
    /// The "new" badges, in the order of NewItemType.
    /// </summary>
    public List<GameObject> newItemBadges;

    private void Awake()
    {
        storeManager = this;
    }

    public void NewItemChecked(NewItemType newItemType)
    {
        // Dance casts to 2, so the list needs three badges or this throws.
        newItemBadges[(int)newItemType].SetActive(false);
    }
}
