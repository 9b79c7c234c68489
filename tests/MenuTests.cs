/*
 * Calls UIManager methods directly and clicks menu buttons to check in-match texts, the end-game
 * ranking board, the sliding settings buttons and the store menu. Each test starts from Launch, so
 * static state and the log begin empty. Timed animations and timers are given time to finish with
 * waits through Do before their results are read. The store test compares the camera with
 * CameraManager positions captured before any click.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Session;

public class MenuTests
{
    [Fact]
    public void InMatchTextsPickTheirEntriesAndClearAfterTheLatest()
    {
        Launch();
        UIManager ui = UIManager.uiManager;
        // Forty rounds let the random picks land on several entries. At distance 5, each pick must
        // still come from the allowed subset: the first four hit strings or the first two kill
        // strings.
        for (int i = 0; i < 40; i++)
        {
            ui.SetHitText(5, 0);
            Assert.Contains(ui.hitText.text, ui.hitStrings.Take(4));
            ui.SetHitText(5, 1);
            Assert.Contains(ui.hitText.text, ui.killStrings.Take(2));
        }
        // At 14 m a hit gets a fixed long-shot text instead of a random entry, and at 12 m a kill
        // gets the sniper text.
        ui.SetHitText(14, 0);
        Assert.Equal("Long shot 14m", ui.hitText.text);
        Do("wait 1");
        ui.SetHitText(12, 1);
        Assert.Equal("Sniper kill 12m", ui.hitText.text);
        // One second after the second call the text remains, though two seconds have passed since
        // the first call. It is cleared only 1.6 s after the latest call, so a newer text restarts
        // the clearing delay.
        Do("wait 1");
        Assert.Equal("Sniper kill 12m", ui.hitText.text);
        Do("wait 0.6");
        Assert.Equal("", ui.hitText.text);

        // Turning the stun image on shows its parent and starts the fill at 0.
        ui.TurnStunImageOn();
        Assert.True(ui.stunImage.transform.parent.gameObject.activeSelf);
        Assert.Equal(0, ui.stunImage.fillAmount);
        ui.TurnStunImageOff();
        Assert.False(ui.stunImage.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void RankingBoardMarksThePlayerAndRaisesItsLevel()
    {
        Launch();
        Do("type Max");
        UIManager.uiManager.endGameMenu.SetActive(true);
        // Rows are found by the names Row0 to Row4. Child 0 holds the name, child 1 the score and
        // child 3 the player marker.
        List<GameObject> rows = Enumerable.Range(0, 5).Select(i => Find("Row" + i)).ToList();
        List<Text> names = rows.Select(r => r.transform.GetChild(0).GetComponent<Text>()).ToList();
        List<Text> scores = rows.Select(r => r.transform.GetChild(1).GetComponent<Text>()).ToList();
        // Max is passed second, so row 1 must be the marked one.
        UIManager.uiManager.ScoreBoard(names, new List<string> { "Ada", "Max", "Bo", "Cy", "Dee" }, scores, new List<int> { 4, 3, 2, 1, 0 });

        Assert.Equal(new[] { "Ada", "Max", "Bo", "Cy", "Dee" }, names.Select(n => n.text));
        // Each shown score equals twice the given value plus 5: 4 gives 13 and 0 gives 5.
        Assert.Equal(new[] { "13", "11", "9", "7", "5" }, scores.Select(s => s.text));
        Assert.Equal(new[] { false, true, false, false, false }, rows.Select(r => r.transform.GetChild(3).gameObject.activeSelf));
        Assert.Equal((Color)new Color32(102, 102, 153, 193), rows[1].GetComponent<Image>().color);
        Assert.Equal(("4th", "Place3"), (Text("Place"), UIManager.uiManager.placeImage.sprite.name));
        Assert.Equal(12, LevelManager.levelManager.level);
    }

    [Fact]
    public void SettingsMoveTheButtonsOutAndBackAndStoreVibration()
    {
        Launch();
        Transform vibration = UIManager.uiManager.vibrationButton.transform;
        Transform sound = UIManager.uiManager.soundButton.transform;
        Assert.Equal(1, PlayerPrefs.GetInt("Vibration"));
        Assert.True(GameManager.gameManager.isVibration);

        // Half a second lets the slide finish. The open positions are 1640 for vibration and 1480
        // for sound, and 1800 is where both sit when closed.
        Do("click UIManager.SettingsButton", "wait 0.5");
        Assert.Equal((1640, 1480), (vibration.position.y, sound.position.y));
        Assert.True(vibration.GetComponent<Button>().enabled);
        Assert.Equal(1, vibration.GetComponent<Image>().color.a);
        // Reversing the slide after 0.1 s and clicking again still ends at the open positions.
        Do("click UIManager.SettingsButton", "wait 0.1", "click UIManager.SettingsButton", "wait 0.5");
        Assert.Equal((1640, 1480), (vibration.position.y, sound.position.y));
        Do("click UIManager.SettingsButton", "wait 0.5");
        Assert.Equal((1800, 1800), (vibration.position.y, sound.position.y));
        // Closed buttons are disabled.
        Assert.False(sound.GetComponent<Button>().enabled);

        // Each click flips the stored Vibration value, the flag and the sprite together, and
        // switching on logs a 200 ms vibration.
        Do("click UIManager.VibrationButton");
        Assert.Equal((0, false, "VibrationOff"), (PlayerPrefs.GetInt("Vibration"), GameManager.gameManager.isVibration, UIManager.uiManager.vibrationImage.sprite.name));
        Do("click UIManager.VibrationButton");
        Assert.Equal((1, true, "VibrationOn"), (PlayerPrefs.GetInt("Vibration"), GameManager.gameManager.isVibration, UIManager.uiManager.vibrationImage.sprite.name));
        Assert.Contains("Vibration: 200 ms", log.ToString());
    }

    [Fact]
    public void StoreOpensItsTabsAndClosesChecksOnlyTheOpenMenusBadge()
    {
        Launch();
        UIManager ui = UIManager.uiManager;
        List<GameObject> badges = StoreManager.storeManager.newItemBadges;
        Vector3[] cameraPositions = Camera.main.GetComponent<CameraManager>().positions.Select(t => t.position).ToArray();
        Do("click UIManager.TurnStoreMenuOn", "wait 0.6");
        Assert.Equal("(0, 0)", ui.storeMenu.GetComponent<RectTransform>().anchoredPosition.ToString());
        Assert.Equal(((Vector2)ui.leftArrowStorePosition).ToString(), ui.leftArrow.GetComponent<RectTransform>().anchoredPosition.ToString());
        Assert.Equal(0, ui.gameLogo.color.a);
        Assert.Equal(cameraPositions[1], Camera.main.transform.position);
        Assert.False(ui.lockedImages.activeSelf);
        Assert.True(ui.cosmeticsMenu.activeSelf && ui.skinPanel.activeSelf);
        Assert.All(badges, b => Assert.True(b.activeSelf));

        // Opening another tab hides only the badge of the tab that was open, first cosmetics, then
        // balls.
        Do("click UIManager.OpenBallsMenu");
        Assert.Equal(new[] { false, true, true }, badges.Select(b => b.activeSelf));
        Assert.True(ui.ballsMenu.activeSelf && ui.ballPanel.activeSelf && !ui.cosmeticsMenu.activeSelf);
        Do("click UIManager.OpenDancesMenu");
        Assert.Equal(new[] { false, false, true }, badges.Select(b => b.activeSelf));
        // Closing the store also hides the dances badge, closes that tab and previews the default
        // mesh again.
        Do("click UIManager.TurnStoreMenuOff", "wait 0.6");
        Assert.Equal("(0, -1200)", ui.storeMenu.GetComponent<RectTransform>().anchoredPosition.ToString());
        Assert.Equal(cameraPositions[0], Camera.main.transform.position);
        Assert.Equal(1, ui.gameLogo.color.a);
        Assert.Equal("Mesh0", PreviewMesh());
        Assert.All(badges, b => Assert.False(b.activeSelf));
        Assert.False(ui.dancesMenu.activeSelf || ui.dancePanel.activeSelf);

        // The instant close moves the menu off screen but leaves the camera at the store position.
        Do("click UIManager.TurnStoreMenuOn", "wait 0.6", "click UIManager.TurnStoreMenuOffInstantly");
        Assert.Equal("(0, -1200)", ui.storeMenu.GetComponent<RectTransform>().anchoredPosition.ToString());
        Assert.Equal(cameraPositions[1], Camera.main.transform.position);
    }
}
