/*
 * Registers itself statically and hides its unlock menu on request.
 */
using UnityEngine;

public class SkinManager : MonoBehaviour
{
    public static SkinManager skinManager;
    public GameObject unlockMenu;

    private void Awake()
    {
        skinManager = this;
    }

    public void TurnSkinUnlockMenuOffUI()
    {
        unlockMenu.SetActive(false);
    }
}
