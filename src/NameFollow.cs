/*
 * Each late frame it places the object at the player's position plus the offset and copies the
 * player's active state.
 */
using UnityEngine;

public class NameFollow : MonoBehaviour
{
    public Transform player;
    public Vector3 offset;

    private void LateUpdate()
    {
        transform.position = player.position + offset;
        gameObject.SetActive(player.gameObject.activeSelf);
    }
}
