/*
 * Shows the player's code and name from Model's UPDATE_INFO, lets the copy button put that code
 * into Utility.clipBoard, and opens UIChangeNameDialog from the change-name button, each click
 * playing SE01 first. BindListener wires the two buttons. OnEnter fills the texts through SetData,
 * moves the panel to local zero and sets the back key to Close. OnResume only restores the back
 * key, and OnExit plays the down animation and destroys the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Api;
using Constants;

/// <summary>
/// その他（ユーザー情報）：ユーザーIDとマネージャー名の表示、ID のコピー、名前変更
/// </summary>
public class UIOtherUserDataPanel : UIBase
{
    [SerializeField]
    Text txt_user_id;
    [SerializeField]
    Text txt_name;
    [SerializeField]
    Button btn_change_name;
    [SerializeField]
    Button btn_copy;

    void Awake()
    {
        Utility.CreateOtherCategory(transform, GeneralConstants.OtherCategory.USER_DATA, 1);
    }

    public void SetData()
    {
        txt_user_id.text = Model.GetInstance.UPDATE_INFO.player.p_code;
        txt_name.text = Model.GetInstance.UPDATE_INFO.player.name;
    }

    void OnClickChangeName()
    {
        PlayClickSound(SoundSE.SE01.ToString());
        UIManager.Instance.AddDialog<UIChangeNameDialog>(PrefabConstant.UI_CHANGENAME_DIALOG);
    }

    void OnClickCopy()
    {
        PlayClickSound(SoundSE.SE01.ToString());
        Utility.clipBoard = Model.GetInstance.UPDATE_INFO.player.p_code;
    }

    protected override void OnInit(params object[] args) {}

    protected override void BindListener()
    {
        btn_change_name.onClick.AddListener(OnClickChangeName);
        btn_copy.onClick.AddListener(OnClickCopy);
    }

    protected override void OnEnter(params object[] args)
    {
        SetData();
        transform_Cache.localPosition = Vector3.zero;
        OnBackKeyClick = Close;
    }

    protected override void OnPause() {}

    protected override void OnExit()
    {
        PlayDownAnimationAndDestroy();
    }

    protected override void OnResume()
    {
        OnBackKeyClick = Close;
    }
}
