/*
 * Drives whole matches and checks what the game shows and stores at launch, during the countdown
 * and at the end. Each test first calls Launch, which resets static fields and captures a fresh
 * console log, so no state carries over between tests. StartMatch types the nickname Max, presses
 * a start button and waits 3.5 seconds, past the countdown. KnockOut and LoseTo then issue kill
 * commands, so a match ends in a win or in a placed loss.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Session;

public class MatchTests
{
    [Fact]
    public void LaunchRestoresWhatIsStoredAndAppliesTheRemoteSettings()
    {
        string prefs = PrefsFile();
        // Besides id 0, only character 3 is saved as unlocked, and CurrentSkin points to it. Ids 1
        // and 2 carry no unlocked flag.
        System.IO.File.WriteAllText(prefs, "{\"Gold\":120,\"Vibration\":0,\"Nickname\":\"Max\",\"stepCount\":2,\"ticket\":0,\"dayGameCount\":1,\"CurrentSkin\":3,"
            + "\"CharacterData\":\"{\\\"characterDatas\\\":[{\\\"id\\\":3,\\\"unlocked\\\":true,\\\"unlockType\\\":1},{\\\"id\\\":0,\\\"unlocked\\\":true},{\\\"id\\\":1},{\\\"id\\\":2}]}\"}");
        // Launch hands this path to the program, which reads the values above back as stored
        // preferences.
        Launch(prefs);

        Assert.Equal("120", Text("Gold"));
        Assert.False(GameManager.gameManager.isVibration);
        Assert.Equal("VibrationOff", UIManager.uiManager.vibrationImage.sprite.name);
        Assert.Equal("Max", GameManager.gameManager.playerNameInputField.text);
        Assert.Equal((2, false, 1), (TournamentManager.stepCount, TournamentManager.ticket, TournamentManager.dayGameCount));
        // Unlocked ids come first in ascending order, then the locked ones: 0 and 3, then 1 and 2.
        Assert.Equal(new[] { 0, 3, 1, 2 }, CharacterManager.characterManager.characterList.Select(c => c.id));
        Assert.Equal(3, CharacterManager.characterManager.lastPlayableCharacter.id);
        Assert.Equal("Mesh3", PreviewMesh());
        // Neither characterCount nor the x3 multiplier is in the stored file, so both are set
        // during launch.
        Assert.Equal((5, 3), (GameManager.gameManager.characterCount, GameManager.gameManager.rewardedMultiplierForGold));
        Assert.Equal(("x3", "Continue"), (UIManager.uiManager.MultiplierText.text, UIManager.uiManager.continueButtonText.text));

        // Each start and reset moves on to the next arena, so the fourth game is back in the first
        // of the three arenas.
        foreach (string arena in new[] { "Sport", "Beach", "Roof", "Sport" })
        {
            Assert.NotNull(Find(arena));
            // The short wait lets a frame run before the next arena is looked up.
            Do("click GameManager.StartGame", "click GameManager.Reset", "wait 0.02");
        }
    }

    [Fact]
    public void NormalMatchCountsDownAndSetsEveryoneRunning()
    {
        Launch();
        // StartMatch is not used here because the countdown is checked from half a second in.
        Do("type Max", "click GameManager.StartGame", "wait 0.5");

        Assert.Equal("Max", PlayerPrefs.GetString("Nickname"));
        Assert.True(UIManager.uiManager.inGameMenu.activeSelf);
        Assert.False(UIManager.uiManager.mainMenu.activeSelf);
        // Each countdown step lasts one second: 3 at 0.5 s, 2 at 1.5 s, 1 at 2.5 s, Go! at 3.5 s,
        // and the text is cleared by 4.5 s.
        Assert.Equal("3", Text("Countdown"));
        Do("wait 1");
        Assert.Equal("2", Text("Countdown"));
        Do("wait 1");
        Assert.Equal("1", Text("Countdown"));
        Do("wait 1");
        Assert.Equal("Go!", Text("Countdown"));

        Assert.Equal(5, GameManager.characterList.Count);
        Assert.Equal("Max", GameManager.gameManager.player.name);
        Assert.All(GameManager.characterList, t => Assert.True(t.GetComponent<BaseController>().running && t.GetComponent<Animator>().GetBool("running")));
        Assert.All(GameManager.characterList, t => Assert.Equal(1, t.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.GetFloat("_LockedThreshold")));
        // AI characters start on a circle of radius 10 around the origin, and no two of the five
        // characters share a position.
        Assert.All(GameManager.characterList.Where(t => t.name != "Max"), t => Assert.Equal(10, t.position.magnitude, 3));
        Assert.Equal(5, GameManager.characterList.Select(t => t.position.ToString()).Distinct().Count());
        Assert.Equal(4, Engine.sceneObjects.Count(o => o.name == "Flag"));
        Assert.False(UIManager.uiManager.tutorial.activeInHierarchy);
        Do("wait 1");
        Assert.Equal("", Text("Countdown"));
    }

    [Fact]
    public void TournamentMatchStartsAsATournament()
    {
        Launch();
        StartMatch("GameManager.TournamentStartGame");

        Assert.True(GameManager.tournament);
        Assert.Contains("Game:Tournament", log.ToString());
        Assert.Equal("Go!", Text("Countdown"));
        Assert.Equal(5, GameManager.characterList.Count);
    }

    [Fact]
    public void WinShowsTheWinnerAndItsBoard()
    {
        Launch();
        StartMatch("GameManager.TournamentStartGame");
        // KnockOut leaves one character standing, with the player as killer, so the player wins
        // and KillCount reads 4, one per AI.
        KnockOut();

        Transform winner = GameManager.characterList.Single();
        Assert.True(winner.GetComponent<Animator>().GetBool("win1") && winner.GetComponent<BaseController>().won);
        // On a win the camera moves to the fourth preset position.
        Assert.Equal(Camera.main.GetComponent<CameraManager>().positions[3].position, Camera.main.transform.position);
        Assert.Equal("4", Text("KillCount"));
        // The end menu appears between 0.06 and 0.16 seconds after the last kill, not at once.
        Do("wait 0.06");
        Assert.False(UIManager.uiManager.endGameMenu.activeSelf);
        Do("wait 0.1");
        Assert.True(UIManager.uiManager.endGameMenu.activeSelf && UIManager.uiManager.winner.activeSelf);
        Assert.False(UIManager.uiManager.inGameMenu.activeSelf);
        Assert.Equal(("#1", "+54"), (Text("Rank"), Text("EarnedGold")));
        Assert.Equal((2, 8), (LevelManager.levelManager.level, LevelManager.levelManager.exp));
        Assert.Equal((1, 1), (GameManager.playerRank, StatsManager.statsManager.playerStats.gamesPlayed));
        Assert.Equal(1, TournamentManager.stepCount);
    }

    [Fact]
    public void LossFillsTheLoserBoard()
    {
        Launch();
        StartMatch("GameManager.TournamentStartGame");
        // LoseTo(3) knocks out two AIs and then has the first remaining AI kill Max, so Max places
        // third.
        LoseTo(3);

        Assert.True(UIManager.uiManager.loser.activeSelf);
        // 27 is half of the 54 that first place pays in the win test.
        Assert.Equal(("#3", "+27"), (UIManager.uiManager.rank.text, UIManager.uiManager.goldText.text));
        Assert.Equal(GameManager.characterList.First().name, UIManager.uiManager.killName.text);
        // placeColors is indexed by rank minus one, so third place reads index 2.
        Assert.Equal((Color)UIManager.uiManager.placeColors[2], UIManager.uiManager.rank.color);
        Assert.Equal((1, 9), (LevelManager.levelManager.level, LevelManager.levelManager.exp));
        Assert.True(TournamentManager.fail);
        // With Max gone, KnockOut uses the last standing character as killer until one remains.
        KnockOut();
        Do("wait 0.2");
        Assert.True(UIManager.uiManager.endGameMenu.activeSelf);
    }

    [Fact]
    public void RewardAdMultipliesTheGoldThatContinuePays()
    {
        Launch();
        StartMatch();
        KnockOut();
        // The rewarded ad triples the 54 gold of a win (54 × 3 = 162), and Continue pays that
        // amount without an interstitial.
        Do("wait 0.2", "click UIManager.WatchRewardedForMultiplier", "click UIManager.ContinueButton");

        Assert.Equal(162, GoldManager.goldManager.goldAmount);
        Assert.Equal("162", Text("Gold"));
        Assert.True(UIManager.uiManager.mainMenu.activeSelf);
        Assert.Contains("EarnGold 162", log.ToString());
        Assert.DoesNotContain("interstitial", log.ToString());
    }
}
