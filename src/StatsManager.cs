/*
 * Keeps cumulative player statistics, loaded from PlayerPrefs JSON on Awake or started empty, and
 * adds one game's numbers to them each time CollectData is called.
 */
using UnityEngine;

public class StatsManager : MonoBehaviour
{
    public static StatsManager statsManager;
    public PlayerStats playerStats;

    private void Awake()
    {
        statsManager = this;

        if (PlayerPrefs.HasKey("playerStats"))
        {
            playerStats = JsonUtility.FromJson<PlayerStats>(PlayerPrefs.GetString("playerStats"));
        }
        else
        {
            playerStats = new PlayerStats();
        }
    }

    public void CollectData(int rank, int setHit, int kill, int dodge, int throwCount)
    {
        playerStats.gamesPlayed++;
        // Ranks are summed, so the average is rank ÷ gamesPlayed: ranks 2 and 4 give 6 over 2
        // games, an average of 3.
        playerStats.rank += rank;
        playerStats.setHit += setHit;
        playerStats.kill += kill;
        playerStats.dodge += dodge;
        playerStats.throwCount += throwCount;
        // The whole record is saved as JSON after every game.
        PlayerPrefs.SetString("playerStats", JsonUtility.ToJson(playerStats));
    }
}

[System.Serializable]
public class PlayerStats
{
    public int gamesPlayed;
    public int rank;
    public int setHit;
    public int kill;
    public int dodge;
    public int throwCount;
}
