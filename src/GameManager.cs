/*
 * Runs one match. It builds the arena, spawns the player and AI characters on a ring around the
 * platform, counts down, and declares a winner once a single character is left. Static counters
 * hold the player's per-match stats; Awake resets them and GameFinishAnalytics reports them.
 * Inspector tuning values are partly overwritten from RemoteManager in Awake. The spawn coroutines
 * add to the static characterList and the DieEvent handler removes from it, while SortTransform
 * and IsGoBall read it for targeting. Reset reloads scene 1, and static fields such as
 * lastPlayArena and tournament keep their values across that reload.
 */
using Melmenix;
using RollicGames.Advertisements;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the static SortTransform reads stunPrecedenceChance through this
    /// reference.
    /// </summary>
    public static GameManager gameManager;
    public GameObject currentPlatform;
    public static PlatformInfo currentPlatformInfo;
    public Joystick joystick;

    [Header("PlayerControlSetting")]
    public float playerSpeed;
    public float dodgeSpeed;
    public float dodgeDuration;
    public float dodgeCD;
    public float stunDuration;
    public float stunTapAmount;
    public float dodgeCDAfterStunBreak;
    public float ballSpeed;
    public float maxBallHeightForStun;
    public int minStarCountDuringStun;
    public int maxStarCountDuringStun;

    public int aimAssistAngle;
    public int aimAssistDistance;

    public bool fingerUpMove;

    [Header("AISetting")]
    public bool AIActive = false;
    public float aiStunDurationMin;
    public float aiStunDurationMax;

    public float roamFirstAngle;
    public float roamRotateAngle;

    public int firstMaxBallRun;

    public float firstMaxWaitTime;
    public float firstMinWaitTime;
    public float throwWaitTime;

    public float minFireWaitTime;
    public float maxFireWaitTime;
    public float fireDirectionTime;

    public float escapeDodgeQueryTime;
    public float escapeDodgeUseTime;
    public float escapeDodgeUseChance;

    public float ballStateDodgeUseTime;
    public float ballStateDodgeChance;

    public float stunPrecedenceChance;

    public float aimAssistanceChance;

    public float aimAssistanceOneChance;

    public float throwAngle;

    public float playerAssist;

    [Header("CharacterCreate")]
    public int characterCount;
    public int characterDistance;

    [Header("Exp and Gold")]
    public int rewardedMultiplierForGold;
    public float endGameGoldFactor;
    public float endGameXpFactor;

    [Header("GameSetting")]
    public bool isDailyReward;
    public bool isFlag;
    public bool bannerActive;

    [Header("Ads")]
    public int minSecondsBetweenInterstitials;

    [Header("VibrateAndShake")]
    public long killShakeTime;
    public long stunShakeTime;
    public long hitShakeTime;
    public long dieShakeTime;
    public bool isVibration;

    public GameObject player;

    public Text countdownText;

    [Header("ScoreBoard")]
    public InputField playerNameInputField;

    /// <summary>
    /// Per-match player statistics, zeroed in every Awake.
    /// </summary>
    public static int playerKill;
    public static int playerRank;
    public static float gameTime;
    public static int playerThrow;
    public static int playerGetHit;
    public static int playerSetHit;
    public static int playerDodge;
    public static int playerTap;

    /// <summary>
    /// Holds the characters still alive; a winner is declared when the count drops to one.
    /// </summary>
    public static List<Transform> characterList;
    public static int lastEarnGold;

    public static bool newCharacterUnlocked;
    public static int newCharacterID;

    /// <summary>
    /// Selects the arena on the next scene load: 0 is sport, 1 is beach, and any other value is
    /// roof.
    /// </summary>
    public static int lastPlayArena = 0;
    public static bool removeAds = false;

    public static bool tournament;

    private void Awake()
    {

        GameAnalyticsSDK.GameAnalytics.Initialize();

        playerKill = 0;
        playerRank = 0;
        gameTime = 0;
        playerThrow = 0;
        playerGetHit = 0;
        playerSetHit = 0;
        playerDodge = 0;
        playerTap = 0;

        // Runs before gameManager is assigned; it touches only this instance and components on the
        // same GameObject.
        RemoteSetting();

        gameManager = this;
        currentPlatformInfo = currentPlatform.GetComponent<PlatformInfo>();
        characterList = new List<Transform>();
        // Overrides the inspector value, so AI stays idle until the countdown in
        // StartGameCoroutine sets it back to true.
        AIActive = false;

        if (PlayerPrefs.HasKey("Nickname"))
        {
            playerNameInputField.text = PlayerPrefs.GetString("Nickname");
        }
    }
    private void Start()
    {
        CreateArena();

        // Set before a scene reload and consumed once here, so the unlock notification shows a
        // single time.
        if (newCharacterUnlocked)
        {
            newCharacterUnlocked = false;
            StartCoroutine(CharacterManager.characterManager.CharacterUnlockedNotification(newCharacterID));
        }

        UIManager.uiManager.removeAdsButton.SetActive(false);
        removeAds = true;

        // Set by TournamentStartGame before the reload; it reopens the tournament panel once and
        // is then cleared.
        if (tournament)
        {
            UIManager.uiManager.OpenTournamentPanel();
            tournament = false;
        }

        if (bannerActive && !removeAds)
        {
            RLAdvertisementManager.Instance.loadBanner(RollicGames.Advertisements.RLBannerPosition.TOP);

            AnalyticsManager.MainMenu();
        }

    }
    /// <summary>
    /// StartGame increments lastPlayArena before each reload, giving the sequence 0 sport, 1 beach,
    /// 2 roof. Roof resets the value to -1, and the next increment brings it back to 0, so the
    /// arenas rotate in that order.
    /// </summary>
    public void CreateArena()
    {
        int chosenArena = lastPlayArena;
        GameObject arena;
        if (chosenArena == 0)
        {
            arena = PrefabManager.prefabManager.sport;
        }
        else if (chosenArena == 1)
        {
            arena = PrefabManager.prefabManager.beach;
        }
        else
        {
            arena = PrefabManager.prefabManager.roof;
            lastPlayArena = -1;
        }
        Instantiate(arena);        
    }
    /// <summary>
    /// Spaces the spawns evenly on a circle of radius characterDistance around the platform. With
    /// characterCount 4, divRot is 90 and the slots are 0, 90, 180 and 270 degrees. Each slot is
    /// drawn at random without replacement: one for the player, the rest for AI.
    /// </summary>
    public void CharacterCreate()
    {
        if (characterCount == 0)
        {
            return;
        }

        float divRot = 360f / characterCount;
        float rot = divRot;

        List<float> rotList = new List<float>();
        for (int i = 0; i < characterCount; i++)
        {
            rotList.Add(divRot * i);
        }


        Vector3 vec3;

        // Decrements the field itself, so the loop below spawns one AI for each slot left after
        // the player's.
        characterCount--;
        int ballRunCount = 0;

        rot = rotList[UnityEngine.Random.Range(0, rotList.Count)];
        // The slot angles are all distinct, so Remove drops exactly the drawn slot.
        rotList.Remove(rot);

        vec3 = Melmenix.Extension.RotateDistanceCenter(currentPlatform.transform.position, new Vector3(0, 0, characterDistance),
            new Vector3(0, rot, 0));

        StartCoroutine(PlayerCharacterCreate(vec3));

        for (int i = 0; i < characterCount; i++)
        {

            rot = rotList[UnityEngine.Random.Range(0, rotList.Count)];
            rotList.Remove(rot);

            vec3 = Melmenix.Extension.RotateDistanceCenter(currentPlatform.transform.position, new Vector3(0, 0, characterDistance),
                new Vector3(0, rot, 0));
            rot += divRot;

            // && binds tighter than ||. An AI becomes a ball runner either on a coin flip while
            // still under firstMaxBallRun, or when it is the last AI and none has been chosen yet.
            // At least one runner therefore exists whenever any AI spawns.
            if (UnityEngine.Random.Range(0, 2) == 0 && ballRunCount < firstMaxBallRun || ballRunCount == 0 && i == (characterCount - 1))
            {
                StartCoroutine(AICharacterCreate(vec3, true));
                ballRunCount++;
            }
            else
            {
                StartCoroutine(AICharacterCreate(vec3));
            }
        }
    }

    /// <summary>
    /// The random real-time delay of 0.1 to 1 s staggers spawns, so the order in characterList is
    /// random.
    /// </summary>
    public IEnumerator AICharacterCreate(Vector3 pos, bool ballRun = false)
    {
        yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(0.1f, 1f));
        GameObject go = Instantiate(PrefabManager.prefabManager.characterAI, pos, Quaternion.identity);
        go.transform.LookAt(Vector3.zero);

        go.AddComponent<AIController>();

        go.GetComponent<StateController>().currentState = PrefabManager.prefabManager.firstState;
        go.GetComponent<StateController>().remainState = PrefabManager.prefabManager.remainState;
        go.GetComponent<StateController>().waitTime = UnityEngine.Random.Range(firstMinWaitTime, firstMaxWaitTime);
        go.GetComponent<StateController>().ballRun = ballRun;
        characterList.Add(go.transform);

        go.GetComponent<BaseController>().DieEvent += GameManager_DieEvent;

        // The skin is drawn uniformly from the whole CharacterManager.characterList.
        CharacterManager.characterManager.SetAICharacter(go, CharacterManager.characterManager.characterList[UnityEngine.Random.Range(0, CharacterManager.characterManager.characterList.Count)]);

        // Expects the second child to carry the SkinnedMeshRenderer.
        go.transform.GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().material.SetFloat("_LockedThreshold", 1);

        NameAndFlagSelect(go);
    }

    /// <summary>
    /// Removes the dead character. When exactly one remains, it plays a win animation: the chosen
    /// dance for the player, or a random win1 to win9 for AI, since the int Range upper bound is
    /// exclusive. It is then frozen and faced to 180 degrees yaw, the camera moves to it, and the
    /// end menu opens.
    /// </summary>
    private void GameManager_DieEvent(Transform trans, Transform killTrans)
    {
        characterList.Remove(trans);

        if (characterList.Count == 1)
        {
            if (characterList[0].GetComponent<BaseController>().playerCharacter)
            {
                characterList[0].GetComponent<Animator>().SetTrigger("win" + DanceManager.danceManager.chosenDance);
            }
            else
            {
                characterList[0].GetComponent<Animator>().SetTrigger("win" + UnityEngine.Random.Range(1, 10));
            }
            characterList[0].GetComponent<BaseController>().won = true;
            characterList[0].rotation = Quaternion.Euler(new Vector3(0, 180, 0));
            characterList[0].GetComponent<BaseController>().running = false;
            characterList[0].GetComponent<BaseController>()._speed = 0;
            Camera.main.GetComponent<CameraManager>().ChangeCameraPosition(3, characterList[0]);

            UIManager.uiManager.TurnEndGameMenuOn();
        }

    }

    public IEnumerator PlayerCharacterCreate(Vector3 pos)
    {
        // This shorter delay range still overlaps the AI range, so the player is not always
        // spawned first.
        yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(0.1f, 0.4f));
        GameObject go = Instantiate(PrefabManager.prefabManager.characterPlayer, pos, Quaternion.identity);
        characterList.Add(go.transform);
        go.GetComponent<BaseController>().DieEvent += GameManager_DieEvent;

        go.transform.LookAt(Vector3.zero);
        CharacterManager.characterManager.SetPlayerCharacter(go, CharacterManager.characterManager.lastPlayableCharacter);


        player = go;
        player.transform.GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().material.SetFloat("_LockedThreshold", 1);


        // An empty field gets the default name, which is written back into the input field and
        // saved as the Nickname on the next StartGameCoroutine.
        if (playerNameInputField.text == "")
        {
            go.name = "dodgeball.io";
            playerNameInputField.text = go.name;
        }
        else
        {
            go.name = playerNameInputField.text;
        }
    }

    /// <summary>
    /// Returns the nearest other character, adjusted by an offset. A stunned target gets -50 when
    /// Range(0,100), which yields 0 to 99, falls below stunPrecedenceChance. For the player, the
    /// offset becomes (playerAssist + 1 + offset) / 5. With playerAssist 4, that is +1 unstunned or
    /// (5 - 50) / 5 = -9 stunned. If no other character scores under 1000, trans itself is
    /// returned.
    /// </summary>
    public static Transform SortTransform(Transform trans)
    {
        Transform tempTransform = trans;
        float distance = 1000f;
        for (int i = 0; i < characterList.Count; i++)
        {
            Transform t = characterList[i];
            if (t != trans)
            {

                float stunOffSet = 0;
                if (t.GetComponent<BaseController>().isStunned)
                {
                    if (UnityEngine.Random.Range(0, 100) < gameManager.stunPrecedenceChance)
                    {
                        stunOffSet = -50f;
                    }
                }
                if (t.GetComponent<PlayerController>())
                {
                    stunOffSet = (gameManager.playerAssist + 1 + stunOffSet) / 5;
                }
                if (Vector3.Distance(t.position, trans.position) + stunOffSet < distance)
                {
                    distance = Vector3.Distance(t.position, trans.position) + stunOffSet;
                    tempTransform = t;
                }
            }
        }
        return tempTransform;
    }

    /// <summary>
    /// With fewer than three characters everyone qualifies. Otherwise it scans colliders within 50
    /// units of the ball in reversed OverlapSphere order and adds each Player-tagged one. Scanning
    /// stops once two that can move are found, though unmovable ones scanned before then are still
    /// included.
    /// </summary>
    List<Transform> GoBallList()
    {
        isListTime = true;
        tempList = new List<Transform>();
        if (characterList.Count < 3)
        {
            tempList = new List<Transform>(characterList);
            return tempList;
        }

        Collider[] hitColliders = Physics.OverlapSphere(Ball.ball.transform.position, 50);
        Array.Reverse(hitColliders);
        float ballRunCount = 0;
        foreach (var hitCollider in hitColliders)
        {
            if (hitCollider.CompareTag("Player"))
            {
                tempList.Add(hitCollider.transform);
                if (!hitCollider.GetComponent<BaseController>().cantMove)
                {
                    ballRunCount++;
                }
            }
            if (ballRunCount == 2)
            {
                break;
            }
        }
        return tempList;
    }

    /// <summary>
    /// Cached result of GoBallList, reused while isListTime is true.
    /// </summary>
    public List<Transform> tempList;
    private bool isListTime;    
    /// <summary>
    /// The first call rebuilds the list and schedules ListTime one fixedDeltaTime later. Calls
    /// within that window check the cached list, so many AI asking in the same step share one
    /// overlap query.
    /// </summary>
    public bool IsGoBall(Transform trans)
    {
        if (isListTime)
        {
            return tempList.Contains(trans);
        }
        Invoke("ListTime", Time.fixedDeltaTime);
        return GoBallList().Contains(trans);
    }

    void ListTime()
    {
        isListTime = false;
    }

    public void Reset()
    {

        // Reloads build index 1; static fields are not reset by this.
        SceneManager.LoadScene(1);
    }

    public void StartGame()
    {
        
        // Advances the arena that CreateArena will pick after the next scene load.
        lastPlayArena++;
        AnalyticsManager.PlayCharacter(CharacterManager.characterManager.lastPlayableCharacter.id);
        StartCoroutine(StartGameCoroutine());

        AnalyticsManager.NormalGame();
    }

    public void TournamentStartGame()
    {
        tournament = true;
        lastPlayArena++;
        AnalyticsManager.PlayCharacter(CharacterManager.characterManager.lastPlayableCharacter.id);
        StartCoroutine(StartGameCoroutine());

        AnalyticsManager.TournamentGame();

    }

    /// <summary>
    /// Order matters: the nickname is saved, the preview is hidden, the camera and UI switch, and
    /// characters are spawned before the countdown. Spawn delays top out at 1 s, so after three 1 s
    /// real-time waits every character is in characterList when the running loop starts.
    /// </summary>
    IEnumerator StartGameCoroutine()
    {
        PlayerPrefs.SetString("Nickname", playerNameInputField.text);

        CharacterManager.characterManager.previewCharacter.SetActive(false);
        Camera.main.GetComponent<CameraManager>().ChangeCameraPosition(2, null);
        UIManager.uiManager.TurnInGameMenuOn();
        CharacterCreate();

        countdownText.text = 3.ToString();
        yield return new WaitForSecondsRealtime(1);
        countdownText.text = 2.ToString();
        yield return new WaitForSecondsRealtime(1);
        countdownText.text = 1.ToString();
        yield return new WaitForSecondsRealtime(1);
        countdownText.text = "Go!";
        UIManager.uiManager.EndTutorial();
        AIActive = true;
        PlayerData.StartTime();

        AnalyticsManager.LevelStart();

        foreach (Transform t in characterList)
        {
            t.GetComponent<Animator>().SetBool("running", true);
            t.GetComponent<BaseController>().running = true;
        }

        
        // Moves along the vector from the player back toward the world origin, the point every
        // spawn faces.
        player.GetComponent<BaseController>().Move(-player.transform.position);

        yield return new WaitForSecondsRealtime(1);
        countdownText.text = "";

    }

    /// <summary>
    /// Gives an AI a random flag and a random name, which may repeat across AI. The name replaces
    /// the GameObject name, and the flag child is hidden when isFlag is false.
    /// </summary>
    void NameAndFlagSelect(GameObject character)
    {

        GameObject nameFlag = Instantiate(PrefabManager.prefabManager.NameFlag);
        nameFlag.transform.position = character.transform.position;

        nameFlag.GetComponent<NameFollow>().player = character.transform;

        List<Sprite> flagSprites = NameManager.nameManager.flagSprite;
        string[] nameString = NameManager.nameManager.nameString;

        nameFlag.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = flagSprites[UnityEngine.Random.Range(0, flagSprites.Count)];
        character.name = nameString[UnityEngine.Random.Range(0, nameString.Length)];

        nameFlag.transform.GetChild(1).GetComponent<TextMeshPro>().text = character.name;

        nameFlag.transform.GetChild(0).gameObject.SetActive(isFlag);

    }

    public void GameFinishAnalytics()
    {
        AnalyticsManager.GameTimeEvent(gameTime);
        AnalyticsManager.PlayerEvent("KillCount", playerKill);
        AnalyticsManager.PlayerEvent("RankCount", playerRank);
        AnalyticsManager.PlayerEvent("ThrowCount", playerThrow);
        AnalyticsManager.PlayerEvent("GetHitCount", playerGetHit);
        AnalyticsManager.PlayerEvent("SetHitCount", playerSetHit);
        AnalyticsManager.PlayerEvent("DodgeCount", playerDodge);
        AnalyticsManager.PlayerEvent("playerTap", playerTap);

        // Stats are sent to StatsManager first, so gamesPlayed in the next call reflects this
        // match.
        StatsManager.statsManager.CollectData(playerRank, playerSetHit, playerKill, playerDodge, playerThrow);
        AnalyticsManager.AllGamePlayRank(StatsManager.statsManager.playerStats.gamesPlayed, playerRank);
    }

    /// <summary>
    /// Runs only when RemoteManager exists; otherwise the inspector values stay. It also writes to
    /// the UIManager and CharacterManager on this same GameObject.
    /// </summary>
    public void RemoteSetting()
    {

        if (RemoteManager.remoteManager != null)
        {
            fingerUpMove = RemoteManager.remoteManager.fingerUpMove;
            throwAngle = RemoteManager.remoteManager.throwAngle;
            playerAssist = RemoteManager.remoteManager.playerAssist;
            aimAssistanceOneChance = RemoteManager.remoteManager.aimAssistanceOneChance;
            characterCount = RemoteManager.remoteManager.characterCount;
            aimAssistanceChance = RemoteManager.remoteManager.aimAssistanceChance;
            endGameGoldFactor = RemoteManager.remoteManager.endGameGoldFactor;
            rewardedMultiplierForGold = RemoteManager.remoteManager.rewardedMultiplierForGold;
            minSecondsBetweenInterstitials = RemoteManager.remoteManager.minSecondsBetweenInterstitials;
            isFlag = RemoteManager.remoteManager.isFlag;
            isDailyReward = RemoteManager.remoteManager.isDailyReward;
            bannerActive = RemoteManager.remoteManager.bannerActive;
            endGameXpFactor = RemoteManager.remoteManager.endGameXpFactor;

            GetComponent<UIManager>().continueButtonTextString = RemoteManager.remoteManager.continueButtonTextString;

            GetComponent<CharacterManager>().firstCharacter = RemoteManager.remoteManager.firstCharacter;
        }
    }
}
