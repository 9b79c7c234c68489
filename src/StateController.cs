/*
 * Per-character AI state data, and State, an empty asset type used for it.
 */
using UnityEngine;

public class StateController : MonoBehaviour
{
    public State currentState;
    public State remainState;
    public float waitTime;
    public bool ballRun;
}

public class State : ScriptableObject
{
}
