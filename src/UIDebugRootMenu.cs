/*
 * Debug entry menu that builds one button per UISoundDebugType value in Awake; clicking a button
 * opens a UIDebugMenuDetail dialog and passes it that type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDebugRootMenu : UIBaseDialog {

	public ScrollRect scrollRect;
	public GameObject item;
	public Button CloseBtn;
    
    protected override void Awake()
    {
        CloseBtn.onClick.AddListener(DialogDestroy);
        CreateCellList();
    }

    public void CreateCellList()
    {
        foreach(UISoundDebugType _type in System.Enum.GetValues(typeof(UISoundDebugType)))
            CreateCell(_type.ToString(), () => { OnClickCell(_type); });
    }

    void CreateCell(string title,UnityEngine.Events.UnityAction action)
    {
        var cell = Instantiate(item, scrollRect.content);
        cell.GetComponentInChildren<Text>().text = title;
        cell.SetActive(true);
        cell.GetComponent<Button>().onClick.AddListener( action );
    }

    void OnClickCell(UISoundDebugType type)
    {
        UIDebugMenuDetail dlg = UIManager.Instance.AddDialog<UIDebugMenuDetail>("Prefabs/Debug/UIDebugMenuDetail");
        dlg.ShowDetail(type);
    }
}
