/*
 * Registers itself statically, holds the chosen dance number, and hides its unlock menu on
 * request.
 */
using UnityEngine;

public class DanceManager : MonoBehaviour
{
    public static DanceManager danceManager;
    public int chosenDance;
    public GameObject unlockMenu;

    private void Awake()
    {
        danceManager = this;
    }

    public void TurnDanceUnlockMenuOffUI()
    {
        unlockMenu.SetActive(false);
    }
}
