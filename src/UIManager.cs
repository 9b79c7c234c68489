/*
 * Drives the game's menus and HUD from one singleton reached through uiManager. It switches
 * between the main, in-game and end-game menus and shows short-lived hit and kill messages. It
 * also fills the end-game scoreboard, turns kills and rank into gold and experience, and passes
 * tournament wins and losses to TournamentManager. The store tabs, the settings drop-down and the
 * tournament panel are animated with DOTween, and preview-character and new-item state goes to
 * CharacterManager and StoreManager. Start reads the vibration setting from PlayerPrefs and
 * mirrors it into GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RollicGames.Advertisements;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; other scripts call through it, so it is null until this object has woken.
    /// </summary>
    public static UIManager uiManager;

    [Header("UIElements")]
    public GameObject mainMenu;

    public GameObject inGameMenu;
    public GameObject endGameMenu;
    public GameObject tutorial;
    public GameObject winner;
    public GameObject loser;
    public GameObject dailyReward;
    public GameObject lockedImages;
    public GameObject removeAdsButton;
    public GameObject tournamentPanel;
    public GameObject tournamentMainPanel;

    /// <summary>
    /// SetHitText uses entry 3 of each list as the prefix for long-range messages and draws
    /// short-range messages from the lower entries.
    /// </summary>
    public List<string> hitStrings = new List<string>();
    public List<string> killStrings = new List<string>();

    public Text killName;
    public Text nickName;
    public Text killCount;
    public Text rank;
    public Text goldText;

    [Header("InGame")]
    public Image stunImage;

    public Text killCountText;
    public TextMeshProUGUI hitText;
    /// <summary>
    /// Handle to the running clear timer, kept so a newer message can cancel it.
    /// </summary>
    private Coroutine resetHitTextCoroutine;

    public TextMeshProUGUI breakStunText;

    [Header("EndGame")]
    public Text placeText;

    public Image placeImage;
    public List<Sprite> placeImages;
    public List<Color32> placeColors;
    public List<string> placeTexts;
    public Text MultiplierText;
    public Text continueButtonText;
    public string continueButtonTextString;

    [Header("Settings")]
    public bool settingsOn = false;

    public GameObject vibrationButton;
    public GameObject soundButton;

    [Header("Vibration")]
    public Sprite openVibration;

    public Sprite closeVibration;
    public Image vibrationImage;

    [Header("StoreMenu")]
    public GameObject storeMenu;

    public GameObject cosmeticsMenu;
    public GameObject ballsMenu;
    public GameObject dancesMenu;
    public GameObject leftArrow;
    public GameObject rightArrow;
    public Image gameLogo;
    public Vector3 leftArrowRegularPosition;
    public Vector3 rightArrowRegularPosition;
    public Vector3 leftArrowStorePosition;
    public Vector3 rightArrowStorePosition;
    public bool _storeOn = false;
    public Image tournamentButton;
    public Image tournamentImage;
    public Image tournamentTimeBackground;
    public TextMeshProUGUI tournamentTimeText;

    public GameObject skinPanel;
    public GameObject ballPanel;
    public GameObject dancePanel;
    public Texture chosenFrame;
    public Texture regularFrame;

    private void Awake()
    {
        uiManager = this;
    }

    private void Start()
    {
        // On first launch vibration is stored as on, but the icon sprite is set only when a saved
        // value exists, so it keeps its editor default.
        if (PlayerPrefs.HasKey("Vibration"))
        {
            if (PlayerPrefs.GetInt("Vibration") == 1)
            {
                GameManager.gameManager.isVibration = true;
                vibrationImage.sprite = openVibration;
            }
            else
            {
                vibrationImage.sprite = closeVibration;
                GameManager.gameManager.isVibration = false;
            }
        }
        else
        {
            PlayerPrefs.SetInt("Vibration", 1);
            GameManager.gameManager.isVibration = true;
        }

        // A multiplier of 3 shows as "x3".
        MultiplierText.text = "x" + GameManager.gameManager.rewardedMultiplierForGold;
        continueButtonText.text = continueButtonTextString;
    }

    public void VibrationButton()
    {
        AnalyticsManager.ButtonEvent("Vibration");
        // Saves the new state as 1 or 0. Vibration.Vibrate(200L) is called only when switching
        // vibration on.
        if (GameManager.gameManager.isVibration)
        {
            PlayerPrefs.SetInt("Vibration", 0);
            vibrationImage.sprite = closeVibration;
            GameManager.gameManager.isVibration = false;
        }
        else
        {
            PlayerPrefs.SetInt("Vibration", 1);
            GameManager.gameManager.isVibration = true;
            vibrationImage.sprite = openVibration;
            Vibration.Vibrate(200L);
        }
    }

    public void TurnInGameMenuOn()
    {
        mainMenu.SetActive(false);
        lockedImages.SetActive(false);
        inGameMenu.SetActive(true);
    }

    public void TurnEndGameMenuOn()
    {
        StartCoroutine(TurnEndGameMenuOnCoroutine());
    }

    IEnumerator TurnEndGameMenuOnCoroutine()
    {
        // Delays the menu swap by a twentieth of the death shake time; a dieShakeTime of 2 gives
        // 0.1 s.
        yield return new WaitForSeconds(GameManager.gameManager.dieShakeTime / 20f);
        inGameMenu.SetActive(false);
        endGameMenu.SetActive(true);
    }

    public void TurnStunImageOn()
    {
        // The stun fill sits under a parent that is toggled, and the fill restarts at 0 each time
        // it appears.
        stunImage.transform.parent.gameObject.SetActive(true);
        stunImage.fillAmount = 0;
    }

    public void TurnStunImageOff()
    {
        stunImage.transform.parent.gameObject.SetActive(false);
    }
    public void EndTutorial()
    {
        tutorial.SetActive(false);
    }

    public void SetKillCountText(int killCount)
    {
        killCountText.text = killCount.ToString();
    }

    public void SetHitText(int distance, int hitType)
    {
        // hitType 0 uses hitStrings and any other value uses killStrings. Beyond 10 m the message
        // is entry 3 plus the distance, so 14 gives entry 3 followed by "14m". Closer hits pick
        // from Random.Range(0, Count - 2), whose integer upper bound is exclusive; with four
        // entries only 0 or 1 can appear.
        if (hitType == 0)
        {
            if (distance > 10)
            {
                hitText.text = hitStrings[3] + distance.ToString() + "m";
            }
            else
            {
                hitText.text = hitStrings[Random.Range(0, hitStrings.Count - 2)];
            }
        }
        else
        {
            if (distance > 10)
            {
                hitText.text = killStrings[3] + distance.ToString() + "m";
            }
            else
            {
                hitText.text = killStrings[Random.Range(0, killStrings.Count - 2)];
            }
        }
        // Restarting the timer gives each new message the full 1.5 s; otherwise an older timer
        // could blank it early.
        if (resetHitTextCoroutine != null)
        {
            StopCoroutine(resetHitTextCoroutine);
        }
        resetHitTextCoroutine = StartCoroutine(ResetHitText());
    }

    IEnumerator ResetHitText()
    {
        yield return new WaitForSeconds(1.5f);
        hitText.text = "";
    }

    /// <summary>
    /// The four lists run in parallel by row. The row whose name equals the player's input text is
    /// highlighted through its parent's child 3 and a tint, and gets ribbon 4 - i, so row 4 takes
    /// ribbon 0 and row 0 ribbon 4. If several rows match, each is highlighted and the last one
    /// sets playerIndex.
    /// </summary>
    public void ScoreBoard(List<Text> scoreNameList, List<string> scoreBoard, List<Text> scoreList, List<int> killScore)
    {
        int playerIndex = -1;
        for (int i = 0; i < scoreBoard.Count; i++)
        {
            var scoreName = scoreBoard[i];
            if (GameManager.gameManager.playerNameInputField.text == scoreName)
            {
                scoreNameList[i].transform.parent.GetChild(3).gameObject.SetActive(true);
                scoreNameList[i].transform.parent.GetComponent<Image>().color = new Color32(102, 102, 153, 193);
                playerIndex = i;
                SetPlaceRibbon(4 - i);
            }
            scoreNameList[i].text = scoreName;
        }

        for (int i = 0; i < killScore.Count; i++)
        {
            // Row score is kills × 3 + row index + 1, so 2 kills in row 4 give 11; this equals
            // PlayerDeadScoreBoard's formula when rank is 5 - i. Only the player's row feeds
            // IncreaseLevel, and with no match playerIndex stays -1, so no level is added.
            scoreList[i].text = (killScore[i] * 3 + i + 1).ToString();
            if (i == playerIndex)
            {
                LevelManager.levelManager.IncreaseLevel(killScore[i] * 3 + i + 1);
            }
        }
    }

    /// <summary>
    /// playerRank is the 1-based final rank, so rank 1 reads placeColors[0]. The score is
    /// kills × 3 + 6 - rank. Two kills at rank 3 give 9, which is multiplied by 3 and by the gold
    /// factor.
    /// </summary>
    public void PlayerDeadScoreBoard(string playerName, int playerRank, string killer, int kill)
    {
        loser.SetActive(true);
        nickName.text = playerName;
        killCount.text = kill.ToString();
        killName.text = killer;
        rank.text = "#" + playerRank.ToString();
        // placeColors is 0-based, so playerRank must be at least 1.
        killName.color = placeColors[playerRank - 1];
        rank.color = placeColors[playerRank - 1];

        int score = kill * 3 + 6 - playerRank;
        // The int cast truncates: with endGameGoldFactor 1.5, a score of 9 gives 27 × 1.5 = 40.5,
        // stored as 40. The gold is only displayed here; ContinueButton credits it.
        GameManager.lastEarnGold = (int)(score * 3 * GameManager.gameManager.endGameGoldFactor);
        LevelManager.levelManager.GainExp((int)(score * GameManager.gameManager.endGameXpFactor));
        goldText.text = "+" + GameManager.lastEarnGold;

        if (GameManager.tournament)
        {
            // A tournament loss only raises the fail flag; the rematch offer appears when
            // TournamentManager next starts.
            TournamentManager.tournamentManager.FailStep();
        }
    }

    public void PlayerWinScoreBoard(string playerName, int kill)
    {
        winner.SetActive(true);
        nickName.text = playerName;
        killCount.text = kill.ToString();
        rank.text = "#1";
        rank.color = placeColors[0];
        // Rank 1 with 3 kills scores 15, which gives 45 × endGameGoldFactor gold.
        int score = kill * 3 + 6;
        GameManager.lastEarnGold = (int)(score * 3 * GameManager.gameManager.endGameGoldFactor);
        LevelManager.levelManager.GainExp((int)(score * GameManager.gameManager.endGameXpFactor));
        goldText.text = "+" + GameManager.lastEarnGold;

        if (GameManager.tournament)
        {
            // Each tournament win advances one ladder step.
            TournamentManager.tournamentManager.NextStep();
        }
    }

    /// <summary>
    /// place indexes placeImages, placeColors and placeTexts together, so all three need an entry
    /// at that index.
    /// </summary>
    public void SetPlaceRibbon(int place)
    {
        placeImage.sprite = placeImages[place];
        placeImage.color = placeColors[place];
        placeText.text = placeTexts[place];
    }

    public void WatchRewardedForMultiplier()
    {
        // The tap is logged even when no video is ready; the video shows only if available, tagged
        // with goldMultiplier.
        AnalyticsManager.ButtonEvent("EndGameReward");
        if (RLAdvertisementManager.Instance.isRewardedVideoAvailable())
        {
            AdsManager.adsManager.rewardedSource = AdsManager.RewardedSource.goldMultiplier;
            RLAdvertisementManager.Instance.showRewardedVideo();
        }
    }

    public void ContinueButton()
    {
        AnalyticsManager.ButtonEvent("Continue");
        // lastEarnGold is credited before GameManager.Reset runs, and the interstitial is
        // requested last.
        GoldManager.goldManager.EarnGold(GameManager.lastEarnGold);
        GameManager.gameManager.Reset();
        AdsManager.adsManager.CallInterstitial();
    }

    public void SettingsButton()
    {
        // Spacing scales from 90 px at a 1080 px screen height, so a 2160 px screen gives 180. The
        // sound button moves twice as far so the two buttons stack.
        var space = (Screen.height / 1080f) * 90f;
        // A second tap mid-move finishes the moves first, so it offsets from the buttons' places.
        vibrationButton.transform.DOComplete();
        soundButton.transform.DOComplete();
        // settingsOn true means the buttons are out. They then slide back up, fade out and get
        // Button disabled so the hidden icons ignore taps; otherwise they slide down, fade in and
        // become tappable.
        if (settingsOn)
        {
            vibrationButton.GetComponent<RectTransform>().DOMoveY(vibrationButton.GetComponent<RectTransform>().position.y + space, .4f);
            vibrationButton.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0f), .3f);
            vibrationButton.transform.GetChild(0).GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), .3f);
            vibrationButton.GetComponent<Button>().enabled = false;

            soundButton.GetComponent<RectTransform>().DOMoveY(soundButton.GetComponent<RectTransform>().position.y + (2 * space), .4f);
            soundButton.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0f), .3f);
            soundButton.transform.GetChild(0).GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), .3f);
            soundButton.GetComponent<Button>().enabled = false;
        }
        else
        {
            vibrationButton.GetComponent<RectTransform>().DOMoveY(vibrationButton.GetComponent<RectTransform>().position.y - space, .4f);
            vibrationButton.GetComponent<Image>().DOColor(Color.white, .3f);
            vibrationButton.transform.GetChild(0).GetComponent<Image>().DOColor(Color.white, .3f);
            vibrationButton.GetComponent<Button>().enabled = true;

            soundButton.GetComponent<RectTransform>().DOMoveY(soundButton.GetComponent<RectTransform>().position.y - (2 * space), .4f);
            soundButton.GetComponent<Image>().DOColor(Color.white, .3f);
            soundButton.transform.GetChild(0).GetComponent<Image>().DOColor(Color.white, .3f);
            soundButton.GetComponent<Button>().enabled = true;
        }
        // Flipped after the tweens start, so the next tap reverses this one.
        settingsOn = !settingsOn;
        AnalyticsManager.ButtonEvent("Setting");
    }
    public void RemoveAdsButton()
    {
        IAPManager.manager.RemoveAds();
    }
    public void TurnStoreMenuOn()
    {
        // Slides the store to its anchored home, moves the camera to position 1, fades the logo
        // out over 0.25 s and opens the cosmetics tab by default.
        _storeOn = true;
        storeMenu.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, .5f);
        Camera.main.GetComponent<CameraManager>().ChangeCameraPosition(1, null);
        leftArrow.GetComponent<RectTransform>().DOAnchorPos(leftArrowStorePosition, .5f);
        rightArrow.GetComponent<RectTransform>().DOAnchorPos(rightArrowStorePosition, .5f);
        gameLogo.DOColor(Color.clear, .25f);
        CharacterManager.characterManager.TurnLockedImagesOff();
        OpenCosmeticsMenu();
        AnalyticsManager.ButtonEvent("OpenStore");
    }
    public void TurnStoreMenuOff()
    {
        // Slides the store 1200 units down, returns the camera to position 0, restores the arrows
        // and fades the logo back in after a wait. The preview character is reset to
        // characterList[listIndex], and each open tab marks its new items checked as it closes.
        _storeOn = false;
        storeMenu.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -1200f), .5f);
        Camera.main.GetComponent<CameraManager>().ChangeCameraPosition(0, null);
        leftArrow.GetComponent<RectTransform>().DOAnchorPos(leftArrowRegularPosition, .5f);
        rightArrow.GetComponent<RectTransform>().DOAnchorPos(rightArrowRegularPosition, .5f);
        StartCoroutine(TurnLogoColorOn());
        tournamentButton.GetComponent<Button>().enabled = true;
        CharacterManager.characterManager.SetCharacter(CharacterManager.characterManager.previewCharacter, CharacterManager.characterManager.characterList[CharacterManager.characterManager.listIndex]);
        skinPanel.SetActive(false);
        ballPanel.SetActive(false);
        dancePanel.SetActive(false);
        CloseCosmeticsMenu();
        CloseBallsMenu();
        CloseDancesMenu();
        CharacterManager.characterManager.SetCharacterToIdle();
    }
    public void TurnStoreMenuOffInstantly()
    {
        // Same steps as TurnStoreMenuOff, but with zero-length tweens and no camera move.
        _storeOn = false;
        storeMenu.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -1200f), 0);
        leftArrow.GetComponent<RectTransform>().DOAnchorPos(leftArrowRegularPosition, 0);
        rightArrow.GetComponent<RectTransform>().DOAnchorPos(rightArrowRegularPosition, 0);
        StartCoroutine(TurnLogoColorOn());
        tournamentButton.GetComponent<Button>().enabled = true;
        CharacterManager.characterManager.SetCharacter(CharacterManager.characterManager.previewCharacter, CharacterManager.characterManager.characterList[CharacterManager.characterManager.listIndex]);
        skinPanel.SetActive(false);
        ballPanel.SetActive(false);
        dancePanel.SetActive(false);
        CloseCosmeticsMenu();
        CloseBallsMenu();
        CloseDancesMenu();
        CharacterManager.characterManager.SetCharacterToIdle();
    }

    IEnumerator TurnLogoColorOn()
    {
        // Waits 0.25 s, the length of the fade-out in TurnStoreMenuOn, then fades the logo back to
        // white.
        yield return new WaitForSeconds(.25f);
        gameLogo.DOColor(Color.white, .25f);
    }


    /// <summary>
    /// Each Open method shows its own tab and calls Close on the others. Close acts only on an
    /// active tab, so only the tab being left marks its new items checked.
    /// </summary>
    public void OpenCosmeticsMenu()
    {
        cosmeticsMenu.SetActive(true);
        CloseBallsMenu();
        CloseDancesMenu();
        CharacterManager.characterManager.SetCharacterToIdle();
        skinPanel.SetActive(true);
        ballPanel.SetActive(false);
        dancePanel.SetActive(false);
        SkinManager.skinManager.TurnSkinUnlockMenuOffUI();
    }
    public void OpenBallsMenu()
    {
        CloseCosmeticsMenu();
        ballsMenu.SetActive(true);
        CloseDancesMenu();
        CharacterManager.characterManager.SetCharacterToIdle();
        skinPanel.SetActive(false);
        ballPanel.SetActive(true);
        dancePanel.SetActive(false);
        BallManager.ballManager.TurnBallUnlockMenuOff();
    }
    public void OpenDancesMenu()
    {
        CloseCosmeticsMenu();
        CloseBallsMenu();
        dancesMenu.SetActive(true);
        skinPanel.SetActive(false);
        ballPanel.SetActive(false);
        dancePanel.SetActive(true);
        DanceManager.danceManager.TurnDanceUnlockMenuOffUI();
    }
    public void CloseCosmeticsMenu()
    {
        // Closing also restores the preview character to characterList[listIndex].
        if (cosmeticsMenu.activeInHierarchy)
        {
            StoreManager.storeManager.NewItemChecked(StoreManager.NewItemType.Skin);
            CharacterManager.characterManager.SetCharacter(CharacterManager.characterManager.previewCharacter, CharacterManager.characterManager.characterList[CharacterManager.characterManager.listIndex]);
            cosmeticsMenu.SetActive(false);
        }
    }
    public void CloseBallsMenu()
    {
        if (ballsMenu.activeInHierarchy)
        {
            StoreManager.storeManager.NewItemChecked(StoreManager.NewItemType.Ball);
            ballsMenu.SetActive(false);
        }
    }
    public void CloseDancesMenu()
    {
        if (dancesMenu.activeInHierarchy)
        {
            StoreManager.storeManager.NewItemChecked(StoreManager.NewItemType.Dance);
            dancesMenu.SetActive(false);
        }
    }

    public void OpenTournamentPanel()
    {
        // DOComplete finishes any pending close first. Its OnComplete deactivates the panel, which
        // is why SetActive(true) comes after this and not before.
        tournamentMainPanel.transform.DOComplete();
        tournamentMainPanel.transform.DOScale(Vector3.one, .2f);
        tournamentPanel.GetComponent<Image>().DOColor(new Color32(84, 77, 77, 139), .2f);
        tournamentPanel.SetActive(true);
    }

    public void CloseTournamentPanel()
    {
        tournamentPanel.GetComponent<Image>().DOColor(Color.clear, .2f);
        // Deactivation waits for the shrink to finish so the animation stays visible; the backdrop
        // fades to clear at the same time.
        tournamentMainPanel.transform.DOScale(Vector3.zero, .2f)
            .OnComplete(() =>
            {
                tournamentPanel.SetActive(false);
            });
    }
}
