/*
 * Registers itself statically and holds the arena, character and name-flag templates plus the AI
 * states.
 */
using UnityEngine;

public class PrefabManager : MonoBehaviour
{
    public static PrefabManager prefabManager;

    [Header("Arenas")]
    public GameObject sport;
    public GameObject beach;
    public GameObject roof;

    [Header("Characters")]
    public GameObject characterAI;
    public GameObject characterPlayer;
    public GameObject NameFlag;

    [Header("AIStates")]
    public State firstState;
    public State remainState;

    private void Awake()
    {
        prefabManager = this;
    }
}
