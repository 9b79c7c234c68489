/*
 * Registers itself statically and holds the pools of names and flag sprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class NameManager : MonoBehaviour
{
    public static NameManager nameManager;
    public List<Sprite> flagSprite;
    public string[] nameString;

    private void Awake()
    {
        nameManager = this;
    }
}
