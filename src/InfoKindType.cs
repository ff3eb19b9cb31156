/*
 * Serializable record pairing an info kind id with a title and sprite.
 */
using UnityEngine;

[System.Serializable]
public class InfoKindType {
    public int id;
    public string title;
    public Sprite img;
}
