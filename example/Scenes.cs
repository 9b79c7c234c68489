/*
 * Builds one scene each time it is called with an index: 0 creates only the preconfigured
 * RemoteManager and AdsManager, and any other index builds the whole main scene. The main scene
 * gets the manager objects, a camera with four preset positions, an inactive Prefabs holder for
 * character and arena templates, the character roster, and a canvas tree of menus whose parts are
 * wired into UIManager, GameManager and the store and tournament managers. The small helpers are
 * meant to be nested: Ui adds a RectTransform, Ui<T> returns the requested component rather than
 * its object, and Hidden deactivates an object and hands it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes as Unity would load them: 0 holds the settings and the ads,
/// 1 is the main scene. Art is a blank placeholder.
/// </summary>
public static class Scenes
{
    public static void Build(int index)
    {
        // Index 0 returns here, so every other index falls through and builds the main scene.
        if (index == 0)
        {
            RemoteManager remote = new GameObject("RemoteManager", typeof(RemoteManager)).GetComponent<RemoteManager>();
            remote.characterCount = 5;
            remote.rewardedMultiplierForGold = 3;
            remote.endGameGoldFactor = 1;
            remote.endGameXpFactor = 1;
            remote.bannerActive = true;
            remote.isFlag = true;
            remote.continueButtonTextString = "Continue";
            // Only the character with id 0 is created unlocked in the main scene's roster, so this
            // value points at a playable character.
            remote.firstCharacter = 0;
            remote.minSecondsBetweenInterstitials = 30;
            remote.playerAssist = 10;
            // AdsManager's Awake subscribes to RLAdvertisementManager and calls DontDestroyOnLoad,
            // just as RemoteManager's does.
            new GameObject("AdsManager", typeof(AdsManager));
            return;
        }

        new GameObject("DataManager", typeof(DataManager));
        // The three managers share one GameObject and are fetched back with GetComponent so their
        // fields can be filled.
        GameObject managers = new GameObject("GameManager", typeof(GameManager), typeof(UIManager), typeof(CharacterManager));
        GameManager game = managers.GetComponent<GameManager>();
        UIManager ui = managers.GetComponent<UIManager>();
        CharacterManager characters = managers.GetComponent<CharacterManager>();
        game.characterDistance = 10;
        game.firstMaxBallRun = 2;
        game.firstMinWaitTime = 1;
        game.firstMaxWaitTime = 3;
        game.stunPrecedenceChance = 50;
        game.dieShakeTime = 2;
        game.currentPlatform = new GameObject("Platform", typeof(PlatformInfo));
        new GameObject("Ball", typeof(Ball)).transform.position = new Vector3(0, 1, 0);

        GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraManager)) { tag = "MainCamera" };
        camera.GetComponent<CameraManager>().positions = new List<Transform>();
        // Each position is a bare transform with default rotation, so ChangeCameraPosition copies
        // that rotation unless it is given a target to look at.
        foreach (Vector3 position in new[] { new Vector3(0, 3, -8), new Vector3(2, 3, -6), new Vector3(0, 25, -20), new Vector3(0, 4, -6) })
        {
            Transform place = new GameObject("CameraPosition").transform;
            place.position = position;
            camera.GetComponent<CameraManager>().positions.Add(place);
        }

        GameObject prefabs = new GameObject("Prefabs");
        // The holder is deactivated before any template is parented to it, and Program's show
        // command stops at inactive objects, so no template under it is printed.
        prefabs.SetActive(false);
        // The PrefabManager object has no parent, so it stays active even though the templates it
        // refers to sit under the inactive holder.
        PrefabManager prefab = new GameObject("PrefabManager", typeof(PrefabManager)).GetComponent<PrefabManager>();
        prefab.sport = Make("Sport", prefabs);
        prefab.beach = Make("Beach", prefabs);
        prefab.roof = Make("Roof", prefabs);
        prefab.characterAI = Dressed(Make("CharacterAI", prefabs, typeof(BaseController), typeof(StateController), typeof(Animator), typeof(Collider)));
        // The player template differs from the AI template only by its extra PlayerController and,
        // below, playerCharacter = true.
        prefab.characterPlayer = Dressed(Make("CharacterPlayer", prefabs, typeof(BaseController), typeof(StateController), typeof(Animator), typeof(Collider), typeof(PlayerController)));
        prefab.characterAI.tag = prefab.characterPlayer.tag = "Player";
        prefab.characterPlayer.GetComponent<BaseController>().playerCharacter = true;
        // BaseController.Update adds direction × _speed × Time.deltaTime, so a speed of 2 gives
        // 0.04 units for a 0.02-second frame.
        prefab.characterAI.GetComponent<BaseController>()._speed = prefab.characterPlayer.GetComponent<BaseController>()._speed = 2;
        prefab.NameFlag = Make("NameFlag", prefabs, typeof(NameFollow));
        // NameFollow places the flag this offset from its player every LateUpdate, so it floats 2
        // units above the character.
        prefab.NameFlag.GetComponent<NameFollow>().offset = new Vector3(0, 2, 0);
        Hidden(Make("Flag", prefab.NameFlag, typeof(SpriteRenderer)));
        Make("Name", prefab.NameFlag, typeof(TextMeshPro));
        prefab.firstState = new State();
        prefab.remainState = new State();

        // The preview has no parent, so it is a scene root, and it is dressed so SetCharacter can
        // find its renderer at child 1.
        characters.previewCharacter = Dressed(Make("PreviewCharacter", null, typeof(Animator)));
        // The roster has one entry for each UnlockType plus the starting character, and only id 0
        // begins unlocked. CharacterManager.firstCharacter keeps its default of 0, so
        // SetLastPlayableCharacter's fallback resolves to that entry.
        characters.characterList = new List<Character>
        {
            new Character { id = 0, unlocked = true },
            new Character { id = 1, unlockType = CharacterManager.UnlockType.Gold, goldCost = 500 },
            new Character { id = 2, unlockType = CharacterManager.UnlockType.Level, neededLevel = 2 },
            new Character { id = 3, unlockType = CharacterManager.UnlockType.Rewarded, rewardedCost = 3 }
        };
        foreach (Character character in characters.characterList)
        {
            // Each character gets its own named mesh and texture, so the assets SetCharacter puts
            // on a model show which character was applied.
            character.mesh = new Mesh { name = "Mesh" + character.id };
            character.texture = new Texture { name = "Texture" + character.id };
        }
        // CharacterUnlockedNotification keeps the notification visible for these 2 seconds.
        characters.notificationTime = 2;

        NameManager names = new GameObject("NameManager", typeof(NameManager)).GetComponent<NameManager>();
        names.nameString = new[] { "Ada", "Bo", "Cy", "Dee", "Eli", "Fay", "Gus" };
        // Seven names but only three flag sprites, named Flag0 to Flag2.
        names.flagSprite = Sprites("Flag", 3);
        new GameObject("StatsManager", typeof(StatsManager));
        // With levelExp 10, a fresh save at level 1 that gains 10 experience reaches level 2, and
        // IncreaseLevel then unlocks the character with id 2, which needs that level.
        new GameObject("LevelManager", typeof(LevelManager)).GetComponent<LevelManager>().levelExp = 10;
        new GameObject("IAPManager", typeof(IAPManager));

        GameObject canvas = Ui("Canvas", null);
        GameObject mainMenu = ui.mainMenu = Ui("MainMenu", canvas);
        // Program's type command writes straight into this input field.
        game.playerNameInputField = Ui<InputField>("Nickname", mainMenu);
        new GameObject("GoldManager", typeof(GoldManager)).GetComponent<GoldManager>().goldAmountText = Ui<Text>("Gold", mainMenu);
        ui.gameLogo = Ui<Image>("GameLogo", mainMenu);
        ui.removeAdsButton = Ui("RemoveAdsButton", mainMenu, typeof(Button));
        ui.tournamentButton = Ui<Image>("TournamentButton", mainMenu, typeof(Button));
        ui.leftArrowRegularPosition = new Vector3(-400, 0, 0);
        ui.rightArrowRegularPosition = new Vector3(400, 0, 0);
        // The store positions keep the regular x values and sit 300 units higher.
        ui.leftArrowStorePosition = new Vector3(-400, 300, 0);
        ui.rightArrowStorePosition = new Vector3(400, 300, 0);
        ui.leftArrow = Ui("LeftArrow", mainMenu);
        ui.rightArrow = Ui("RightArrow", mainMenu);
        ui.leftArrow.GetComponent<RectTransform>().anchoredPosition = ui.leftArrowRegularPosition;
        ui.rightArrow.GetComponent<RectTransform>().anchoredPosition = ui.rightArrowRegularPosition;
        ui.vibrationButton = SettingsButton("VibrationButton", mainMenu);
        ui.soundButton = SettingsButton("SoundButton", mainMenu);
        // Child 0 of the vibration button is the Icon that SettingsButton creates, because it is
        // that button's only child.
        ui.vibrationImage = ui.vibrationButton.transform.GetChild(0).GetComponent<Image>();
        ui.openVibration = new Sprite { name = "VibrationOn" };
        ui.closeVibration = new Sprite { name = "VibrationOff" };
        StoreManager store = new GameObject("StoreManager", typeof(StoreManager)).GetComponent<StoreManager>();
        // The badges are created under the main menu in the order NewSkin, NewBall, NewDance,
        // which is also their order in the list.
        store.newItemBadges = new[] { "NewSkin", "NewBall", "NewDance" }.Select(badge => Ui(badge, mainMenu)).ToList();
        ui.lockedImages = Ui("LockedImages", canvas);
        characters.unlockNotification = Hidden(Ui("UnlockNotification", canvas));

        // Only the main menu and the store menu start active. The in-game and end-game menus stay
        // hidden until other code turns them on.
        GameObject inGameMenu = ui.inGameMenu = Hidden(Ui("InGameMenu", canvas));
        game.countdownText = Ui<Text>("Countdown", inGameMenu);
        ui.killCountText = Ui<Text>("KillCount", inGameMenu);
        ui.hitText = Ui<TextMeshProUGUI>("HitText", inGameMenu);
        ui.stunImage = Ui<Image>("StunImage", Hidden(Ui("Stun", inGameMenu)));
        ui.tutorial = Ui("Tutorial", inGameMenu);
        ui.hitStrings = new List<string> { "Hit!", "Nice!", "Great!", "Long shot ", "Boom!", "Wow!" };
        ui.killStrings = new List<string> { "Kill!", "Knockout!", "Out!", "Sniper kill " };

        GameObject endGameMenu = ui.endGameMenu = Hidden(Ui("EndGameMenu", canvas));
        ui.winner = Hidden(Ui("Winner", endGameMenu));
        ui.loser = Hidden(Ui("Loser", endGameMenu));
        // The kill name sits under the hidden Loser panel, so it is visible only when that panel
        // is shown.
        ui.killName = Ui<Text>("KillName", ui.loser);
        ui.nickName = Ui<Text>("NickName", endGameMenu);
        ui.killCount = Ui<Text>("Kills", endGameMenu);
        ui.rank = Ui<Text>("Rank", endGameMenu);
        ui.goldText = Ui<Text>("EarnedGold", endGameMenu);
        ui.MultiplierText = Ui<Text>("Multiplier", endGameMenu);
        ui.continueButtonText = Ui<Text>("ContinueButton", endGameMenu);
        ui.placeImage = Ui<Image>("PlaceRibbon", endGameMenu);
        ui.placeText = Ui<Text>("Place", ui.placeImage.gameObject);
        // The place sprites, colours and texts each hold five entries, and index 0 is first place,
        // labelled 1st.
        ui.placeImages = Sprites("Place", 5);
        ui.placeColors = new List<Color32> { new Color32(255, 200, 0, 255), new Color32(190, 190, 200, 255), new Color32(200, 120, 50, 255), new Color32(90, 160, 255, 255), new Color32(120, 120, 120, 255) };
        ui.placeTexts = new List<string> { "1st", "2nd", "3rd", "4th", "5th" };
        // Each of the five ranking rows carries, in child order, Name, Score and Flag, plus a
        // PlayerMark that starts hidden.
        GameObject ranking = Ui("Ranking", endGameMenu);
        for (int i = 0; i < 5; i++)
        {
            GameObject row = Ui("Row" + i, ranking, typeof(Image));
            Ui<Text>("Name", row);
            Ui<Text>("Score", row);
            Ui<Image>("Flag", row);
            Hidden(Ui("PlayerMark", row));
        }

        GameObject storeMenu = ui.storeMenu = Ui("StoreMenu", canvas);
        // The store menu is active but placed 1200 units below the canvas origin, so it stays out
        // of view.
        storeMenu.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1200);
        ui.cosmeticsMenu = Hidden(Ui("CosmeticsMenu", storeMenu));
        ui.ballsMenu = Hidden(Ui("BallsMenu", storeMenu));
        ui.dancesMenu = Hidden(Ui("DancesMenu", storeMenu));
        ui.skinPanel = Hidden(Ui("SkinPanel", storeMenu));
        ui.ballPanel = Hidden(Ui("BallPanel", storeMenu));
        ui.dancePanel = Hidden(Ui("DancePanel", storeMenu));
        new GameObject("SkinManager", typeof(SkinManager)).GetComponent<SkinManager>().unlockMenu = Ui("SkinUnlockMenu", storeMenu);
        new GameObject("BallManager", typeof(BallManager)).GetComponent<BallManager>().unlockMenu = Ui("BallUnlockMenu", storeMenu);
        DanceManager dance = new GameObject("DanceManager", typeof(DanceManager)).GetComponent<DanceManager>();
        dance.unlockMenu = Ui("DanceUnlockMenu", storeMenu);
        dance.chosenDance = 1;

        GameObject tournamentPanel = ui.tournamentPanel = Hidden(Ui("TournamentPanel", canvas, typeof(Image)));
        tournamentPanel.GetComponent<Image>().color = Color.clear;
        GameObject panel = ui.tournamentMainPanel = Ui("TournamentMainPanel", tournamentPanel);
        // The main tournament panel is scaled to zero, so it stays invisible even after its parent
        // panel is activated.
        panel.transform.localScale = Vector3.zero;
        TournamentManager tournament = new GameObject("TournamentManager", typeof(TournamentManager)).GetComponent<TournamentManager>();
        tournament.steps = new List<Transform>();
        for (int i = 0; i < 5; i++)
        {
            GameObject step = Ui("Step" + (i + 1), panel, typeof(Image));
            // Steps are labelled Match 1 to Match 5, so steps[0] is the first match.
            Ui<TextMeshProUGUI>("Label", step).text = "Match " + (i + 1);
            tournament.steps.Add(step.transform);
        }
        tournament.startButton = Ui("StartButton", panel, typeof(Button));
        tournament.startButtonText = Ui<TextMeshProUGUI>("Text", tournament.startButton);
        tournament.claimButton = Ui("ClaimButton", panel, typeof(Button));
        tournament.adsTickedButton = TicketButton("AdsTicketButton", panel);
        tournament.goldTickedButton = TicketButton("GoldTicketButton", panel);
        tournament.adsRematch = Hidden(Ui("AdsRematch", panel));
        tournament.rewardCount = Ui<TextMeshProUGUI>("Reward", panel);
        tournament.inTime = Ui<TextMeshProUGUI>("Time", panel);
        tournament.outTime = Ui<TextMeshProUGUI>("TournamentTime", mainMenu);
        tournament.stepPanel = new Sprite { name = "StepPanel" };
        tournament.noStepPanel = new Sprite { name = "NoStepPanel" };
        tournament.lastStepPanel = new Sprite { name = "LastStepPanel" };
        tournament.tickedGold = 50;
        tournament.rewardGold = 1000;
    }

    /// <summary>
    /// A null parent leaves the object at the scene root, and the components are attached by the
    /// GameObject constructor.
    /// </summary>
    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject gameObject = new GameObject(name, components);
        gameObject.transform.parent = parent?.transform;
        return gameObject;
    }

    static GameObject Ui(string name, GameObject parent, params Type[] components)
    {
        // RectTransform is appended after any requested components.
        return Make(name, parent, components.Append(typeof(RectTransform)).ToArray());
    }

    static T Ui<T>(string name, GameObject parent, params Type[] components) where T : Component
    {
        // T is placed first, so Ui<Image>("X", p, typeof(Button)) creates Image, Button and
        // RectTransform and returns the Image. Callers that need the object, such as the
        // PlaceRibbon lookup, go through .gameObject.
        return Ui(name, parent, components.Prepend(typeof(T)).ToArray()).GetComponent<T>();
    }

    /// <summary>
    /// Returning the same object lets creation and hiding nest in one expression.
    /// </summary>
    static GameObject Hidden(GameObject gameObject)
    {
        gameObject.SetActive(false);
        return gameObject;
    }

    /// <summary>
    /// Body becomes child 0 and Mesh child 1, the index that CharacterManager.SetCharacter reads.
    /// This holds only if the object had no children beforehand.
    /// </summary>
    static GameObject Dressed(GameObject character)
    {
        Make("Body", character);
        Make("Mesh", character, typeof(SkinnedMeshRenderer));
        return character;
    }

    static List<Sprite> Sprites(string name, int count)
    {
        // Names run from name0 to name(count−1); Sprites("Place", 5) gives Place0 to Place4.
        return Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToList();
    }

    static GameObject SettingsButton(string name, GameObject parent)
    {
        GameObject button = Ui(name, parent, typeof(Image), typeof(Button));
        // This sets the world position, not the anchored position.
        button.transform.position = new Vector3(100, 1800, 0);
        // The image and its icon are fully transparent and the button is disabled, so the control
        // is present but neither visible nor clickable.
        button.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        button.GetComponent<Button>().enabled = false;
        Ui<Image>("Icon", button).color = new Color(1, 1, 1, 0);
        return button;
    }

    static GameObject TicketButton(string name, GameObject parent)
    {
        GameObject button = Ui(name, parent, typeof(Button));
        Ui<Image>("Icon", button);
        Ui<TextMeshProUGUI>("Label", button);
        return button;
    }
}
