/*
 * Registers itself statically and hides its unlock menu on request.
 */
using UnityEngine;

public class BallManager : MonoBehaviour
{
    public static BallManager ballManager;
    public GameObject unlockMenu;

    private void Awake()
    {
        ballManager = this;
    }

    public void TurnBallUnlockMenuOff()
    {
        unlockMenu.SetActive(false);
    }
}
