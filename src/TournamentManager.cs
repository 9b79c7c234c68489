/*
 * Runs a daily tournament ladder: a tournament win advances one step, reaching step 5 unlocks a
 * gold reward, and a loss raises a rematch offer. Progress lives in static fields that other
 * scripts read directly. Those fields are mirrored to PlayerPrefs, loaded once in Awake and
 * rewritten whenever a value changes. EditTournament is the single renderer: the ticket, claim,
 * rematch and daily-reset paths end with a call to it, which repaints the step sprites and picks
 * which of the start, claim, ad-ticket and gold-ticket buttons show. Update checks the stored date
 * every frame, drawing the countdown to midnight or wiping the day's progress once the date
 * changes.
 */
using System;
using System.Collections.Generic;
using RollicGames.Advertisements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TournamentManager : MonoBehaviour
{
    /// <summary>
    /// Singleton assigned in Awake; UIManager reaches the tournament through this field.
    /// </summary>
    public static TournamentManager tournamentManager;

    /// <summary>
    /// Index of the step the player is on. NextStep sets reward when it reaches exactly 5; the
    /// daily reset, the rematch timeout and Claim put it back to 0.
    /// </summary>
    public static int stepCount = 0;
    /// <summary>
    /// True when a run may start without paying. Claim and the rematch timeout clear it; a gold or
    /// ad ticket, or the daily reset, restores it.
    /// </summary>
    public static bool ticket = true;
    public static bool reward = false;

    /// <summary>
    /// Set by FailStep and consumed by FailStart. Unlike the other flags it is never written to
    /// PlayerPrefs, so it lasts only while the app runs.
    /// </summary>
    public static bool fail = false;

    /// <summary>
    /// Counts claims and rematch timeouts since the daily reset. It prices the next ticket as
    /// dayGameCount × tickedGold and is the denominator of the ad counter.
    /// </summary>
    public static int dayGameCount = 0;
    public static int watchAddCount = 0;

    [Header("UI")]
    public TextMeshProUGUI inTime;
    public TextMeshProUGUI outTime;

    public TextMeshProUGUI rewardCount;

    public List<Transform> steps;
    public GameObject startButton;
    public GameObject claimButton;
    public GameObject adsTickedButton;
    public GameObject goldTickedButton;
    public TextMeshProUGUI startButtonText;
    public GameObject adsRematch;

    [Header("Image")]
    public Sprite stepPanel;
    public Sprite noStepPanel;
    public Sprite lastStepPanel;

    [Header("Setting")]
    public int tickedGold;
    public int rewardGold;

    private string time;

    private void Awake()
    {
        tournamentManager = this;
        DataGet();
    }

    /// <summary>
    /// Keys missing from PlayerPrefs leave the static defaults in place, so a first launch starts
    /// at step 0 with a free ticket.
    /// </summary>
    private void DataGet()
    {
        if (PlayerPrefs.HasKey("stepCount"))
        {
            stepCount = PlayerPrefs.GetInt("stepCount");
        }

        if (PlayerPrefs.HasKey("ticket"))
        {
            ticket = PlayerPrefs.GetInt("ticket") == 1;
        }

        if (PlayerPrefs.HasKey("reward"))
        {
            reward = PlayerPrefs.GetInt("reward") == 1;
        }

        if (PlayerPrefs.HasKey("dayGameCount"))
        {
            dayGameCount = PlayerPrefs.GetInt("dayGameCount");
        }

        if (PlayerPrefs.HasKey("watchAddCount"))
        {
            watchAddCount = PlayerPrefs.GetInt("watchAddCount");
        }
    }

    /// <summary>
    /// On the very first launch this only records today's date, so the countdown text first appears
    /// on the next frame. Dates are compared as ToShortDateString strings, which follow the device
    /// culture.
    /// </summary>
    private void TimeSetting()
    {
        if (!PlayerPrefs.HasKey("TimeToday"))
        {
            PlayerPrefs.SetString("TimeToday", DateTime.Today.ToShortDateString());
        }
        else
        {
            if (PlayerPrefs.GetString("TimeToday").Equals(DateTime.Today.ToShortDateString()))
            {
                // Time left until the next local midnight; at 21:15:30 this reads 02:44:30.
                time = (DateTime.Today.AddDays(1) - DateTime.Now).ToString("hh\\:mm\\:ss");
                inTime.text = time;
                outTime.text = time;
            }
            else
            {
                // Any stored date other than today's, earlier or later, starts a fresh day.
                ResetData();
            }
        }
    }

    /// <summary>
    /// Starts a new day at step 0 with no ads watched, the ticket price back at zero and a free
    /// ticket. reward is left untouched, so an unclaimed win stays claimable across midnight.
    /// </summary>
    private void ResetData()
    {
        PlayerPrefs.SetString("TimeToday", DateTime.Today.ToShortDateString());

        stepCount = 0;
        PlayerPrefs.SetInt("stepCount", stepCount);

        watchAddCount = 0;
        PlayerPrefs.SetInt("watchAddCount", watchAddCount);

        dayGameCount = 0;
        PlayerPrefs.SetInt("dayGameCount", dayGameCount);

        ticket = true;
        PlayerPrefs.SetInt("ticket", 1);

        EditTournament();
    }

    private void Start()
    {
        // EditTournament runs before FailStart, so while fail is set every button is hidden and
        // the rematch offer shows alone.
        EditTournament();
        FailStart();
    }

    private void Update()
    {
        TimeSetting();
    }

    public void NextStep()
    {
        // Analytics receives the step index before it advances.
        AnalyticsManager.TournamentGameFinish(stepCount, "StepComplete");

        stepCount++;
        PlayerPrefs.SetInt("stepCount", stepCount);

        // Only the exact value 5 raises reward. Nothing is repainted here; the panel shows the
        // change on its next EditTournament call.
        if (stepCount == 5)
        {
            reward = true;
            PlayerPrefs.SetInt("reward", 1);
            AnalyticsManager.TournamentWin();
        }
    }

    /// <summary>
    /// Called by UIManager when the player dies in a tournament match. It only sets the flag;
    /// FailStart shows the rematch offer the next time Start runs.
    /// </summary>
    public void FailStep()
    {
        AnalyticsManager.TournamentGameFinish(stepCount, "StepFail");
        fail = true;
    }

    /// <summary>
    /// Steps before stepCount get lastStepPanel, the current one gets stepPanel and later ones get
    /// noStepPanel. With stepCount 2, steps 0–1 are done, 2 is current and the rest are pending.
    /// Once stepCount passes the last index, no step is current and the start label keeps its
    /// previous text.
    /// </summary>
    private void EditTournament()
    {
        rewardCount.text = rewardGold + "+";

        for (int i = 0; i < steps.Count; i++)
        {
            Transform step = steps[i];

            if (stepCount == i)
            {
                step.GetComponent<Image>().sprite = stepPanel;
                // The start button copies the label of the current step's first child.
                startButtonText.text = step.GetChild(0).GetComponent<TextMeshProUGUI>().text;
            }
            else if (stepCount > i)
            {
                step.GetComponent<Image>().sprite = lastStepPanel;
            }
            else if (stepCount < i)
            {
                step.GetComponent<Image>().sprite = noStepPanel;
            }
        }

        // Button priority is reward, then fail, then ticket state, so an unclaimed reward shows
        // Claim even after a failure.
        if (reward)
        {
            adsTickedButton.SetActive(false);
            goldTickedButton.SetActive(false);
            claimButton.SetActive(true);
            startButton.SetActive(false);
        }
        else if (fail)
        {
            adsTickedButton.SetActive(false);
            goldTickedButton.SetActive(false);
            claimButton.SetActive(false);
            startButton.SetActive(false);
        }
        else
        {
            if (!ticket)
            {
                // The price rises with each counted game: tickedGold 50 and dayGameCount 3 give
                // 150. The gold button stays visible but greys out when the price exceeds the
                // balance.
                int ticketCost = dayGameCount * tickedGold;

                if (ticketCost > GoldManager.goldManager.goldAmount)
                {
                    goldTickedButton.GetComponent<Button>().interactable = false;
                }
                else
                {
                    goldTickedButton.GetComponent<Button>().interactable = true;
                }

                adsTickedButton.SetActive(true);
                goldTickedButton.SetActive(true);
                claimButton.SetActive(false);
                startButton.SetActive(false);
                // Shows ads watched over games counted, for example 1/3.
                adsTickedButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = watchAddCount + "/" + dayGameCount;
                goldTickedButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = ticketCost.ToString();
            }
            else if (ticket)
            {
                adsTickedButton.SetActive(false);
                goldTickedButton.SetActive(false);
                claimButton.SetActive(false);
                startButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Clears fail right after showing the offer, so each failure prompts a rematch once.
    /// </summary>
    private void FailStart()
    {
        if (fail)
        {
            adsRematch.SetActive(fail);
        }

        fail = false;
    }

    /// <summary>
    /// The run restarts at step 0, today's game count rises, and a new ticket is needed before the
    /// next start.
    /// </summary>
    public void RematchAdsTimeFinish()
    {
        stepCount = 0;
        PlayerPrefs.SetInt("stepCount", stepCount);

        watchAddCount = 0;
        PlayerPrefs.SetInt("watchAddCount", watchAddCount);

        dayGameCount++;
        PlayerPrefs.SetInt("dayGameCount", dayGameCount);

        ticket = false;
        PlayerPrefs.SetInt("ticket", 0);

        EditTournament();
    }

    public void RematchAdsClick()
    {
        // When no rewarded video is ready nothing happens. Otherwise tournamentRematch is recorded
        // as the rewarded source before the video shows.
        if (RLAdvertisementManager.Instance.isRewardedVideoAvailable())
        {
            AdsManager.adsManager.rewardedSource = AdsManager.RewardedSource.tournamentRematch;
            RLAdvertisementManager.Instance.showRewardedVideo();
        }
    }

    /// <summary>
    /// Keeps stepCount, so the run resumes from the step where it was lost; only the panel is
    /// redrawn.
    /// </summary>
    public void RematchSuccesAds()
    {
        EditTournament();
    }

    /// <summary>
    /// Handled exactly like letting the rematch offer expire.
    /// </summary>
    public void RematchFailAds()
    {
        RematchAdsTimeFinish();
    }

    /// <summary>
    /// Subtracts gold with a negative EarnGold call. The amount must match ticketCost shown in
    /// EditTournament, which is where the button is made non-interactable when gold is short.
    /// </summary>
    public void BuyTicketGold()
    {
        GoldManager.goldManager.EarnGold(-dayGameCount * tickedGold);

        ticket = true;
        PlayerPrefs.SetInt("ticket", 1);

        EditTournament();
    }

    /// <summary>
    /// Same pattern as RematchAdsClick, with tournamentTicket as the source.
    /// </summary>
    public void BuyTicketAds()
    {
        if (RLAdvertisementManager.Instance.isRewardedVideoAvailable())
        {
            AdsManager.adsManager.rewardedSource = AdsManager.RewardedSource.tournamentTicket;
            RLAdvertisementManager.Instance.showRewardedVideo();
        }
    }
    public void TickedSuccesAds()
    {
        // Each ad-bought ticket raises watchAddCount, which the ad button shows against
        // dayGameCount.
        watchAddCount++;
        PlayerPrefs.SetInt("watchAddCount", watchAddCount);

        ticket = true;
        PlayerPrefs.SetInt("ticket", 1);

        EditTournament();
    }

    public void Claim()
    {
        // Pays rewardGold first, then resets the ladder for the next run and requires a new
        // ticket.
        GoldManager.goldManager.EarnGold(rewardGold);

        reward = false;
        PlayerPrefs.SetInt("reward", 0);

        stepCount = 0;
        PlayerPrefs.SetInt("stepCount", stepCount);

        watchAddCount = 0;
        PlayerPrefs.SetInt("watchAddCount", watchAddCount);

        // After a day's first claim the next ticket costs 1 × tickedGold; after the second it
        // costs 2 × tickedGold.
        dayGameCount++;
        PlayerPrefs.SetInt("dayGameCount", dayGameCount);

        ticket = false;
        PlayerPrefs.SetInt("ticket", 0);

        EditTournament();
        UIManager.uiManager.CloseTournamentPanel();
    }
}
