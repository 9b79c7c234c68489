/*
 * Stores the match start time, read by BaseController to compute game time.
 */
using UnityEngine;

public class PlayerData
{
    public static float startTime;

    public static void StartTime()
    {
        startTime = Time.time;
    }
}
