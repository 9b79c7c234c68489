/*
 * Moves a character and handles its death. Move stores a direction that Update applies only while
 * running and not cantMove. Die credits a kill to the player, raises DieEvent, deactivates the
 * character, and then ends the match when the player dies or only the player is left. GameManager
 * receives the rank and game time.
 */
using System;
using UnityEngine;

public class BaseController : MonoBehaviour
{
    public bool playerCharacter;
    public bool won;
    public bool running;
    public float _speed;
    public bool isStunned;
    public bool cantMove;

    public event Action<Transform, Transform> DieEvent;

    private Vector3 direction;

    public void Move(Vector3 direction)
    {
        // Normalizing lets _speed alone set the pace. A zero vector stays zero and the character
        // stays still.
        this.direction = direction.normalized;
    }

    private void Update()
    {
        if (running && !cantMove)
        {
            transform.position += direction * (_speed * Time.deltaTime);
        }
    }

    public void Die(Transform killer)
    {
        // The rank is read before DieEvent is raised, so with five characters listed the victim
        // places 5th.
        int rank = GameManager.characterList.Count;
        if (killer != null && killer.GetComponent<BaseController>().playerCharacter)
        {
            GameManager.playerKill++;
            UIManager.uiManager.SetKillCountText(GameManager.playerKill);
        }
        DieEvent?.Invoke(transform, killer);
        gameObject.SetActive(false);

        if (playerCharacter)
        {
            UIManager.uiManager.PlayerDeadScoreBoard(name, rank, killer != null ? killer.name : "", GameManager.playerKill);
            FinishGame(rank);
        }
        else if (GameManager.characterList.Count == 1 && GameManager.characterList[0].GetComponent<BaseController>().playerCharacter)
        {
            UIManager.uiManager.PlayerWinScoreBoard(GameManager.characterList[0].name, GameManager.playerKill);
            FinishGame(1);
        }
    }

    private void FinishGame(int rank)
    {
        GameManager.playerRank = rank;
        // Game time counts from PlayerData.startTime, so StartTime must have been called when the
        // match began.
        GameManager.gameTime = Time.time - PlayerData.startTime;
        GameManager.gameManager.GameFinishAnalytics();
    }
}
