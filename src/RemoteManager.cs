/*
 * Registers itself in a static field on Awake and stays alive across scene loads. Fields that the
 * scene does not set keep their type defaults, such as false or 0.
 */
using UnityEngine;

/// <summary>
/// Holds the settings that GameManager.RemoteSetting copies, with the values set in its scene.
/// </summary>
public class RemoteManager : MonoBehaviour
{
    public static RemoteManager remoteManager;

    public bool fingerUpMove;
    public float throwAngle;
    public float playerAssist;
    public float aimAssistanceOneChance;
    public int characterCount;
    public float aimAssistanceChance;
    public float endGameGoldFactor;
    public int rewardedMultiplierForGold;
    public int minSecondsBetweenInterstitials;
    public bool isFlag;
    public bool isDailyReward;
    public bool bannerActive;
    public float endGameXpFactor;
    public string continueButtonTextString;
    public int firstCharacter;

    private void Awake()
    {
        remoteManager = this;
        // Keeps the instance created in scene 0 alive after scene 1 loads.
        DontDestroyOnLoad(gameObject);
    }
}
