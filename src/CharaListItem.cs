/*
 * Per-object state: the entry an item shows and its current slot position.
 */
using UnityEngine;

public class CharaListItem : MonoBehaviour
{
    public CharaList.ItemData data;     // アイテム反映データ
    public Vector3 pos;                 // アイテム座標
}
