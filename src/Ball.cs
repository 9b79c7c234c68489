/*
 * Holds the most recently awakened Ball in a static field.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public static Ball ball;

    private void Awake()
    {
        ball = this;
    }
}
