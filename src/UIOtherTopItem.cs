/*
 * Serializable pair of a title and a panel type, plus a list item component holding a title text
 * and a button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class OtherTopData
{
    public string title;
    public UIPanelType panel_type;
}

public class UIOtherTopItem : MonoBehaviour
{
    public Text txt_title;
    public Button btn_item;
}
