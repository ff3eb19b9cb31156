/*
 * Lists the available gachas and lets the player switch between female and male entries. OnEnter
 * calls the list API and rebuilds when it completes. Init destroys the old rows and creates one
 * UIGachaListItem per gacha in the update info. It then shows only the rows of the selected
 * gender, updates the tab images and runs the gacha tutorial. Returning from a draw is detected by
 * a non-empty player voice list; in that case the list is reset and the rows rebuilt, on either
 * enable or resume. Exiting clears the rows and destroys the panel.
 */
using System.Collections.Generic;
using Game.Gacha;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(GachaListLogic))]
public class UIGachaPanel : UIBase {
    public VerticalLayoutGroup verticalLayout;
    public GameObject listItem;
    public Button boy_button;
    public Button girl_button;
    private List<UIGachaListItem> gachaItemList = new List<UIGachaListItem>();

    private GachaListLogic gachalistLogic;

    private int _gender = 1; //性別初期値 1: 女性 2: 男性

    protected override void OnInit(params object[] args) {
        gachalistLogic = gameObject.GetOrAddComponent<GachaListLogic>();
        boy_button.onClick.AddListener(delegate { ChangeBoyList(); });
        girl_button.onClick.AddListener(delegate { ChangeGirlList(); });

    }

    void OnEnable() {
        //BUGFIX リザルトから戻ってきた時にリストが表示されない問題を修正
        if (Api.APIInformation.GetInstance.player_voice_list.Count > 0)
        {
            // Replacing the list with an empty one marks the result as handled, so a later enable
            // or resume does not rebuild again.
            Api.APIInformation.GetInstance.player_voice_list = new List<Api.PlayerVoiceModel>();
            Init();
        }

    }

    void Init() {
        // The order matters: rows must exist before they are filtered. Clearing first stops a
        // rebuild from adding duplicates.
        ClearItem();
        CreateList();
        FilterListByGender();
        ChangeButtonEnabled();
        CommonController.Tutorial(TutorialPage.Gacha);
    }

    void CallGachalistAPI() {
        gachalistLogic.complete = delegate {
            Init();
        };

        gachalistLogic.SendAPI();
    }

    void ClearItem() {
        // The row objects are destroyed before their references are dropped, so none are left
        // behind.
        gachaItemList.ForEach(go => Destroy(go.gameObject));
        gachaItemList.Clear();
    }

    public void CreateList() {
        List<Api.GachaItemModel> gacha_list = Api.Model.GetInstance.UPDATE_INFO.gacha_list;
        foreach (Api.GachaItemModel item in gacha_list) {
            GameObject go = Instantiate(listItem, verticalLayout.transform);
            UIGachaListItem ins = go.GetComponent<UIGachaListItem>();
            ins.ItemConstructor(item);

            gachaItemList.Add(ins);
        }
    }

    private void ChangeBoyList() {
        // Switching tabs only changes which existing rows are visible; no API call is made.
        _gender = 2;
        FilterListByGender();
        ChangeButtonEnabled();
    }

    private void ChangeGirlList() {
        _gender = 1;
        FilterListByGender();
        ChangeButtonEnabled();
    }

    private void ChangeButtonEnabled() {
        // Each button shows its image while the other gender is selected, so with _gender 1 only
        // the boy button's image is enabled.
        boy_button.GetComponent<Image>().enabled = _gender == 1;
        girl_button.GetComponent<Image>().enabled = _gender == 2;
    }

    private void CheckGachaListUpdate()
    {
        if (Api.APIInformation.GetInstance.player_voice_list.Count > 0)
        {
            Api.APIInformation.GetInstance.player_voice_list = new List<Api.PlayerVoiceModel>();
            Init();
        }

    }

    public void FilterListByGender() {
        foreach (UIGachaListItem gacha in gachaItemList) {
            // A row is active only when its GenderType equals _gender, so any gender type other
            // than 1 or 2 is never shown.
            gacha.gameObject.SetActive(gacha.GenderType == _gender ? true : false);
        }
    }

    protected override void BindListener() { }

    protected override void OnEnter(params object[] args) {
        CallGachalistAPI();
        OnBackKeyClick = Close;
    }

    protected override void OnPause() {
        gameObject_Cache.SetActive(false);
    }

    protected override void OnResume() {
        gameObject_Cache.SetActive(true);
        OnBackKeyClick = Close;
        CheckGachaListUpdate();
    }

    protected override void OnExit() {
        ClearItem();
        gameObject_Cache.SetActive(false);
        //チュートリアル時やや寄りになるの回避
        Camera.main.orthographicSize = 10f;
        DestroyThisPanel();
    }
}
