/*
 * Thin static wrappers around GameAnalytics design events. Each builds a colon-separated event id
 * from fixed words and arguments, some with a numeric value attached.
 */
using GameAnalyticsSDK;

public static class AnalyticsManager
{
    public static void EarnGoldEvent(int amount)
    {
        GameAnalytics.NewDesignEvent("EarnGold", amount);
    }

    public static void MainMenu()
    {
        GameAnalytics.NewDesignEvent("MainMenu");
    }

    public static void PlayCharacter(int id)
    {
        GameAnalytics.NewDesignEvent("PlayCharacter:" + id);
    }

    public static void NormalGame()
    {
        GameAnalytics.NewDesignEvent("Game:Normal");
    }

    public static void TournamentGame()
    {
        GameAnalytics.NewDesignEvent("Game:Tournament");
    }

    public static void LevelStart()
    {
        GameAnalytics.NewDesignEvent("LevelStart");
    }

    public static void GameTimeEvent(float gameTime)
    {
        GameAnalytics.NewDesignEvent("GameTime", gameTime);
    }

    public static void PlayerEvent(string eventName, int value)
    {
        GameAnalytics.NewDesignEvent("Player:" + eventName, value);
    }

    public static void AllGamePlayRank(int gamesPlayed, int rank)
    {
        // The game count goes into the id and the rank is the value: AllGamePlayRank(12, 3) sends
        // "AllGamePlayRank:12" with value 3.
        GameAnalytics.NewDesignEvent("AllGamePlayRank:" + gamesPlayed, rank);
    }

    public static void TournamentGameFinish(int step, string result)
    {
        // The result comes before the step: TournamentGameFinish(2, "Lose") sends
        // "Tournament:Lose:2".
        GameAnalytics.NewDesignEvent("Tournament:" + result + ":" + step);
    }

    public static void TournamentWin()
    {
        GameAnalytics.NewDesignEvent("Tournament:Win");
    }

    public static void ButtonEvent(string buttonName)
    {
        GameAnalytics.NewDesignEvent("Button:" + buttonName);
    }

    public static void RemoveAds()
    {
        GameAnalytics.NewDesignEvent("RemoveAds");
    }

    public static void LogPurchased(int amount, string currency, string itemType, string itemId, string cartType, string receipt, string signature)
    {
        // The amount moves to second place in the argument order of the business-event call.
        GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, itemId, cartType, receipt, signature);
    }
}
