/*
 * When enabled, builds the list of gacha results, with one GachaResultItem for each entry in the
 * player voice list, and then waits for a tap. On the first mouse or touch release it opens the
 * gift dialog if gifts were received and asks the result panel to show its close control. It then
 * disables itself, so the tap is handled only once per enable.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaResultItemList : MonoBehaviour
{
    public Transform container_items;
    public GameObject item_prefab;
    private List<GameObject> items;
    public UIGachaResultPanel panel;

    private void OnEnable()
    {
        // The template itself stays inactive; each clone is activated on its own after being
        // parented.
        item_prefab.SetActive(false);
        ShowItems();
    }

    private void ShowItems()
    {
        if (items == null)
            items = new List<GameObject>();
        foreach (GameObject item in items)
        {
            Destroy(item);
        }
        for (int i = 0; i < Api.Model.GetInstance.API_INFO.player_voice_list.Count; i++)
        {
            GameObject go = Instantiate(item_prefab);
            go.transform.SetParent(container_items, false);
            go.SetActive(true);
            GachaResultItem item = go.GetComponent<GachaResultItem>();
            item.SetItem(Api.Model.GetInstance.API_INFO.player_voice_list[i]);
            items.Add(go);
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (Api.Model.GetInstance.API_INFO.player_gift_item_list.Count > 0)
            {
                UIManager.Instance.ShowPanel(UIPanelType.UIGachaGiftDlg);
            }
            panel.ShowClose();
            enabled = false;
        }
    }
}
