/*
 * Help screen built once in Awake. Help entries, followed by convention entries from the CSV
 * manager, become buttons cloned from a template item. Tapping one opens the support panel with
 * that entry's title and description.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIOtherHelpPanel : UIBase {

    public ScrollRect scrollRect;
    public GameObject item;

    List<GeneralCSVStructure> _helpList;

    void Awake()
    {
        // Copying HelpList into a new list keeps AddRange from modifying the CSV manager's own
        // list.
        _helpList = new List<GeneralCSVStructure>(SingleMonoBehaviour<CSVManager>.Ins.HelpList);
        _helpList.AddRange(SingleMonoBehaviour<CSVManager>.Ins.ConventionList);
        CreateHelpList();
        Utility.CreateOtherCategory(transform, "ヘルプ", 1);
    }

    private void CreateHelpList()
    {
        foreach (var _item in _helpList) {
            CreateHelp(_item);
        }
    }

    void CreateHelp(GeneralCSVStructure helpModel)
    {
    	GameObject item = Instantiate(this.item, scrollRect.content);
    	item.GetComponentInChildren<Text>().text = helpModel.title;
    	// Each clone is activated explicitly, so the template itself can stay hidden.
    	item.SetActive(true);
    
        // The lambda captures this call's helpModel, so each button opens its own entry.
        item.GetComponent<Button>().onClick.AddListener( () => {
            OnClickCell(helpModel.title, helpModel.description);
        });
    }

    void OnClickCell(string title, string description){
        UIManager.Instance.ShowPanel(UIPanelType.UIOtherSupportPanel, title, description);
    }


    protected override void OnInit(params object[] args) {}

    protected override void OnEnter(params object[] args) {
        // Resets the panel's local position to the origin on every entry.
        transform_Cache.localPosition = Vector3.zero;
        OnBackKeyClick = Close;
    }

    protected override void OnPause() {}

    protected override void OnExit() {
        PlayDownAnimationAndDestroy();
    }

    protected override void OnResume()
    {
        OnBackKeyClick = Close;
    }

    protected override void BindListener() {}

}
