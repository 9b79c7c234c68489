/*
 * Checks what persists across launches and what the gold, character, ad and purchase code does,
 * mostly by reading static fields and PlayerPrefs after key or click commands. Tests that need
 * persistence create a fresh temporary file with PrefsFile and pass the same path to each Launch,
 * so the later launch reads what the earlier one wrote. The last two tests place characters at set
 * positions in a started match and call GameManager's target and ball checks directly.
 */
using System.Linq;
using RollicGames.Advertisements;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Session;

public class ProgressTests
{
    [Fact]
    public void GoldIsEarnedStoredAndShownAgainAtLaunch()
    {
        string prefs = PrefsFile();
        Launch(prefs);
        // Key Q grants gold, and 5000 is both the shown and the stored amount.
        Do("key Q");
        Assert.Equal(("5000", 5000), (Text("Gold"), PlayerPrefs.GetInt("Gold")));
        Launch(prefs);
        Assert.Equal(("5000", 5000), (Text("Gold"), GoldManager.goldManager.goldAmount));
    }

    [Fact]
    public void SavedCharactersLoadUnlockedFirstByIdAndTheCurrentSkinComesBack()
    {
        string prefs = PrefsFile();
        Launch(prefs);
        CharacterManager characters = CharacterManager.characterManager;
        // On the fresh list, key B leaves the characters in id order 0 to 3.
        Do("key B");
        Assert.Equal(new[] { 0, 1, 2, 3 }, characters.characterList.Select(c => c.id));
        // Index 3 holds id 3 here. Once it is unlocked, A and B put it right after id 0, because
        // unlocked ids go first in ascending order.
        characters.characterList[3].unlocked = true;
        characters.characterList[3].rewardedCost = 1;
        Do("key A", "key B");
        Assert.Equal(new[] { 0, 3, 1, 2 }, characters.characterList.Select(c => c.id));
        // Index 3 now holds id 2. Once it is unlocked, the order becomes 0, 2, 3, then the locked
        // id 1.
        characters.characterList[3].unlocked = true;
        Do("key A", "key B");
        Assert.Equal(new[] { 0, 2, 3, 1 }, characters.characterList.Select(c => c.id));
        // The rewardedCost set earlier stays with id 3, now at index 2, along with its mesh.
        Assert.Equal((1, "Mesh3"), (characters.characterList[2].rewardedCost, characters.characterList[2].mesh.name));

        PlayerPrefs.SetInt("CurrentSkin", 3);
        Launch(prefs);
        Assert.Equal(3, CharacterManager.characterManager.lastPlayableCharacter.id);
        Assert.Equal("Mesh3", PreviewMesh());
    }

    [Fact]
    public void LevelUpUnlockShowsItsNotificationInTheNextScene()
    {
        Launch();
        StartMatch();
        KnockOut();
        // The win unlocks character 2, and the scene loaded by Continue shows the notification
        // with that character previewed; it hides again after about two seconds.
        Continue();

        Assert.True(CharacterManager.characterManager.characterList.Single(c => c.id == 2).unlocked);
        Assert.True(CharacterManager.characterManager.unlockNotification.activeSelf);
        Assert.Equal("Mesh2", PreviewMesh());
        Do("wait 2.1");
        Assert.False(CharacterManager.characterManager.unlockNotification.activeSelf);
    }

    [Fact]
    public void RemoveAdsChangesNothingUnpaidAndRemovesTheAdsWhenPaid()
    {
        Launch();
        // Without a payment the purchase fails and nothing is stored.
        Do("click IAPManager.RemoveAds");
        Assert.Contains("OnPurchaseFailed", log.ToString());
        Assert.False(PlayerPrefs.HasKey("RemoveAds"));

        UnityPurchasing.PayForTest(1.99m, "EUR");
        // removeAds is cleared so the check sees that the paid purchase sets it.
        GameManager.removeAds = false;
        Do("click IAPManager.RemoveAds");
        Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
        Assert.True(GameManager.removeAds);
        Assert.False(UIManager.uiManager.removeAdsButton.activeSelf);
        Assert.Contains("banner hidden", log.ToString());
        // The event reports the 1.99 EUR price as 199 minor units.
        Assert.Matches("business removeAds:removeAds 199 EUR cart ads receipt .+ signature \\S+", log.ToString());

        Do("click IAPManager.RestorePurchases");
        // Restoring purchases is rejected on the Linux player.
        Assert.Contains("Not supported on this platform. Current = LinuxPlayer", log.ToString());
    }

    [Fact]
    public void InterstitialShowsAtMostOnceInItsIntervalAndNotWhenAdsAreRemoved()
    {
        Launch();
        GameManager.removeAds = false;
        // A second call right after the first shows nothing, and one more shows after 30 s. Once
        // ads are removed none shows, giving two in all.
        AdsManager.adsManager.CallInterstitial();
        AdsManager.adsManager.CallInterstitial();
        Do("wait 30");
        AdsManager.adsManager.CallInterstitial();
        GameManager.removeAds = true;
        Do("wait 30");
        AdsManager.adsManager.CallInterstitial();
        Assert.Equal(2, log.ToString().Split("interstitial shown").Length - 1);
    }

    [Fact]
    public void UnwatchedOrUnavailableRewardedVideoLeavesTheGold()
    {
        Launch();
        StartMatch();
        KnockOut();
        // An unwatched rewarded video, or an unavailable one, leaves the last earned gold at the
        // untripled 54 of a win.
        RLAdvertisementManager.Instance.rewardedVideoWatched = false;
        Do("click UIManager.WatchRewardedForMultiplier");
        RLAdvertisementManager.Instance.rewardedVideoWatched = true;
        RLAdvertisementManager.Instance.rewardedVideoAvailable = false;
        Do("click UIManager.WatchRewardedForMultiplier");
        Assert.Equal(54, GameManager.lastEarnGold);
    }

    [Fact]
    public void SortTransformPicksTheNearestWithStunPrecedenceAndPlayerAssist()
    {
        Launch();
        StartMatch();
        Transform[] ais = GameManager.characterList.Where(t => t.name != "Max").ToArray();
        Transform player = GameManager.gameManager.player.transform;
        // A chance of 100 makes the stunned rule apply on every call.
        GameManager.gameManager.stunPrecedenceChance = 100;
        (ais[0].position, ais[1].position, ais[2].position, ais[3].position, player.position) = (new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(5, 0, 0), new Vector3(40, 0, 0), new Vector3(1, 0, 0));
        // With the player at distance 1, ais[1] at 3 is chosen. When the player is moved to 0.5,
        // the player is chosen.
        Assert.Equal(ais[1], GameManager.SortTransform(ais[0]));
        player.position = new Vector3(0.5f, 0, 0);
        Assert.Equal(player, GameManager.SortTransform(ais[0]));
        ais[3].GetComponent<BaseController>().isStunned = true;
        // A stunned character at 40 takes precedence over all nearer ones.
        Assert.Equal(ais[3], GameManager.SortTransform(ais[0]));
    }

    [Fact]
    public void IsGoBallSendsTheMovableOnesNearTheBallKeptForOneFixedStep()
    {
        Launch();
        StartMatch();
        Transform[] all = GameManager.characterList.ToArray();
        // All five characters are parked far off and made unable to move, then three are moved to
        // 10, 20 and 30 and freed.
        foreach (Transform t in all)
        {
            t.position = new Vector3(100, 0, 0);
            t.GetComponent<BaseController>().cantMove = true;
        }
        for (int i = 1; i < 4; i++)
        {
            all[i].position = new Vector3(10 * i, 0, 0);
            all[i].GetComponent<BaseController>().cantMove = false;
        }
        // Two of those three movable characters count as going for the ball.
        Assert.Equal(2, all.Count(GameManager.gameManager.IsGoBall));
        Assert.False(GameManager.gameManager.IsGoBall(all[0]));
        (all[0].position, all[2].position, all[3].position) = (new Vector3(1, 0, 0), new Vector3(100, 0, 0), new Vector3(100, 0, 0));
        all[0].GetComponent<BaseController>().cantMove = false;
        // The result changes only after a 0.1 s wait, since it rests on the ball kept from the
        // last fixed step.
        Assert.False(GameManager.gameManager.IsGoBall(all[0]));
        Do("wait 0.1");
        Assert.True(GameManager.gameManager.IsGoBall(all[0]));

        // With the first three characters removed from the list, all[4] counts after the next
        // step.
        GameManager.characterList.RemoveRange(0, 3);
        Do("wait 0.1");
        Assert.True(GameManager.gameManager.IsGoBall(all[4]));
    }
}
