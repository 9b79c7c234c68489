/*
 * Plays tournament matches end to end and checks the step panel, the prize, the new-day reset and
 * the ticket and rematch buttons. PlayTournament chains the Session helpers into one full match
 * followed by Continue. The helpers below read the tournament manager's step images and button
 * labels. After each click, tests read TournamentManager's static counters to follow how steps,
 * tickets and daily games change.
 */
using System;
using System.Linq;
using RollicGames.Advertisements;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Session;

public class TournamentTests
{
    /// <summary>
    /// One tournament match from start to the reloaded menu, ending in a win or in fifth place.
    /// </summary>
    static void PlayTournament(bool win)
    {
        StartMatch("GameManager.TournamentStartGame");
        if (!win)
        {
            // With five standing, KnockOut(5) issues no kill, so LoseTo has the first AI kill Max
            // at once and Max places fifth.
            LoseTo(5);
        }
        // The rest of the match is knocked out so the match ends and Continue can pay.
        KnockOut();
        Continue();
    }

    static TournamentManager Tournament => TournamentManager.tournamentManager;

    /// <summary>
    /// Child 1 of a ticket button holds its price or count text.
    /// </summary>
    static string Label(GameObject button) => button.transform.GetChild(1).GetComponent<TMPro.TMP_Text>().text;

    static string[] StepSprites() => Tournament.steps.Select(s => s.GetComponent<Image>().sprite.name).ToArray();

    [Fact]
    public void PanelOpensAndClosesAndShowsTheStepsAndTheTimeToMidnight()
    {
        Launch();
        UIManager ui = UIManager.uiManager;
        // One short wait runs the first frame, which fills the panel.
        Do("wait 0.02");
        Assert.Equal(new[] { "StepPanel", "NoStepPanel", "NoStepPanel", "NoStepPanel", "NoStepPanel" }, StepSprites());
        Assert.Equal(("Match 1", "1000+"), (Tournament.startButtonText.text, Tournament.rewardCount.text));
        Assert.True(Tournament.startButton.activeSelf && !Tournament.goldTickedButton.activeSelf);
        TimeSpan left = TimeSpan.Parse(Tournament.inTime.text);
        // The remaining time, parsed back, must match the time to the next midnight within a
        // second or two.
        Assert.InRange((DateTime.Today.AddDays(1) - DateTime.Now - left).TotalSeconds, -1, 2);
        Assert.Equal(Tournament.inTime.text, Tournament.outTime.text);

        Do("click UIManager.OpenTournamentPanel", "wait 0.3");
        Assert.True(ui.tournamentPanel.activeSelf);
        Assert.Equal(1, ui.tournamentMainPanel.transform.localScale.x);
        // Closing keeps the panel active past 0.1 s and hides it by 0.3 s.
        Do("click UIManager.CloseTournamentPanel", "wait 0.1");
        Assert.True(ui.tournamentPanel.activeSelf);
        Do("wait 0.2");
        Assert.False(ui.tournamentPanel.activeSelf);
    }

    [Fact]
    public void FiveWinsGiveThePrizeThatANewDayKeepsUntilClaimed()
    {
        Launch();
        PlayTournament(true);
        Assert.True(UIManager.uiManager.tournamentPanel.activeSelf);
        // After Continue the tournament flag is off, so the normal match that follows leaves
        // stepCount at 1.
        Assert.False(GameManager.tournament);
        StartMatch();
        KnockOut();
        Assert.Equal(1, TournamentManager.stepCount);
        Continue();
        for (int i = 1; i < 4; i++)
        {
            PlayTournament(true);
        }
        // Four wins mark four steps done and the fifth as current.
        Assert.Equal(new[] { "LastStepPanel", "LastStepPanel", "LastStepPanel", "LastStepPanel", "StepPanel" }, StepSprites());
        Assert.Equal("Match 5", Tournament.startButtonText.text);
        PlayTournament(true);
        Assert.True(TournamentManager.reward && Tournament.claimButton.activeSelf && !Tournament.startButton.activeSelf);

        // With the stored date set to yesterday, the next frame starts a new day: steps and daily
        // games go to 0 and a ticket is given, yet the unclaimed prize stays.
        PlayerPrefs.SetString("TimeToday", DateTime.Today.AddDays(-1).ToShortDateString());
        Do("wait 0.02");
        Assert.Equal((0, true, 0), (TournamentManager.stepCount, TournamentManager.ticket, TournamentManager.dayGameCount));
        Assert.True(TournamentManager.reward && Tournament.claimButton.activeSelf);

        int gold = GoldManager.goldManager.goldAmount;
        // Claiming pays 1000, clears the ticket and counts one daily game. The gold button then
        // reads 50 and the ads button 0/1.
        Do("click TournamentManager.Claim", "wait 0.3");
        Assert.Equal(gold + 1000, GoldManager.goldManager.goldAmount);
        Assert.Equal((false, false, 1), (TournamentManager.reward, TournamentManager.ticket, TournamentManager.dayGameCount));
        Assert.True(Tournament.goldTickedButton.activeSelf && !Tournament.claimButton.activeSelf);
        Assert.Equal(("50", "0/1"), (Label(Tournament.goldTickedButton), Label(Tournament.adsTickedButton)));
        Assert.False(UIManager.uiManager.tournamentPanel.activeSelf);
    }

    [Fact]
    public void LossOffersARematchOnceAndGivingUpNeedsATicket()
    {
        Launch();
        PlayTournament(true);
        // The earlier win gave one step, so the loss offers a rematch with every other button
        // hidden.
        PlayTournament(false);
        Assert.True(Tournament.adsRematch.activeSelf);
        Assert.False(Tournament.startButton.activeSelf || Tournament.claimButton.activeSelf || Tournament.goldTickedButton.activeSelf || Tournament.adsTickedButton.activeSelf);
        // The rematch keeps the step count at 1 and shows the start button.
        Do("click TournamentManager.RematchAdsClick");
        Assert.Equal(1, TournamentManager.stepCount);
        Assert.True(Tournament.startButton.activeSelf);
        Do("click GameManager.Reset", "wait 0.02");
        Assert.False(Tournament.adsRematch.activeSelf);

        PlayTournament(false);
        // Letting the rematch time run out resets the steps to 0 and counts the day's game.
        Do("click TournamentManager.RematchAdsTimeFinish");
        Assert.Equal((0, false, 1), (TournamentManager.stepCount, TournamentManager.ticket, TournamentManager.dayGameCount));
        Assert.Equal("50", Label(Tournament.goldTickedButton));
        Assert.True(Tournament.goldTickedButton.GetComponent<Button>().interactable);
        int gold = GoldManager.goldManager.goldAmount;
        Do("click TournamentManager.BuyTicketGold");
        // At one daily game a gold ticket costs 50.
        Assert.Equal(gold - 50, GoldManager.goldManager.goldAmount);
        Assert.True(TournamentManager.ticket && Tournament.startButton.activeSelf);

        PlayTournament(false);
        RLAdvertisementManager.Instance.rewardedVideoWatched = false;
        // An unwatched ad brings no ticket. Daily games rise to 2, the gold price reads 100
        // instead of 50, and that button is not clickable.
        Do("click TournamentManager.RematchAdsClick");
        Assert.Equal((false, 2), (TournamentManager.ticket, TournamentManager.dayGameCount));
        Assert.Equal("100", Label(Tournament.goldTickedButton));
        Assert.False(Tournament.goldTickedButton.GetComponent<Button>().interactable);
        RLAdvertisementManager.Instance.rewardedVideoWatched = true;
        // A watched ad gives the ticket and stores one ad watched.
        Do("click TournamentManager.BuyTicketAds");
        Assert.Equal((true, 1), (TournamentManager.ticket, PlayerPrefs.GetInt("watchAddCount")));
    }
}
