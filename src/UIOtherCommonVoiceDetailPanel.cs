/*
 * Shows the line, motion and direction entered on the previous page, with one action button whose
 * role depends on the entry point. ShowDetail makes it send the order through PROrderLogic,
 * ShowDetailFinish makes it play the recorded voice, and ShowDetailConfirm hides it. Motion names
 * are looked up in UIOwnticket.PRCharacterMotionList by motion id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Api;

public class UIOtherCommonVoiceDetailPanel : UIBase {

    [SerializeField]
    Text TitleText;
    [SerializeField]
    Text ScrollBody;
    [SerializeField]
    Button ActionBtn;

    PROrder mData;
    PROrderLogic logic;

    void Awake(){
        TitleText.text = "依頼内容の確認";
        logic = gameObject.GetOrAddComponent<PROrderLogic>();
    }

    public void ShowDetailFinish(PlayerPRVoice playerPRVoice){
        // Reuses the confirm layout, which hides the button, then shows the button again with the
        // listen action.
        ShowDetailConfirm(playerPRVoice);

        ActionBtn.gameObject.SetActive(true);
        ActionBtn.GetComponentInChildren<Text>().text = "ボイスを聞く";
        // Clears the previous mode's runtime handler; Inspector-assigned listeners are not removed
        // by RemoveAllListeners.
        ActionBtn.onClick.RemoveAllListeners();
        ActionBtn.onClick.AddListener( () => {

            var _clip = SingleMonoBehaviour<UnpackedAssetDownloader>.Ins.GetDownloadSound(playerPRVoice.detail.resource_code);
            var actor = SingleMonoBehaviour<CSVManager>.Ins.CharacterMotionDic[playerPRVoice.detail.motion_id].name;

            // Playback is skipped when the downloaded sound lookup returns null.
            if(_clip != null){
                SoundManager.Instance.PlayVoiceSource(_clip);
            }
        });
    }

    public void ShowDetailConfirm(PlayerPRVoice playerPRVoice){
        int _m_motion_id = playerPRVoice.detail.motion_id;
        // Find returns null when no motion has this id, and reading display_name would then throw,
        // so the id must be in the list.
        MCharacterMotionCSVStructure model = UIOwnticket.PRCharacterMotionList.Find( m_motion =>  m_motion.id == _m_motion_id);
        ScrollBody.text = string.Format("前ページで入力した セリフ\n{0}\n\n前ページで入力したモーション\n{1}\n\n前ページで入力した演出\n{2}", playerPRVoice.detail.serif, model.display_name, playerPRVoice.detail.description);
        ActionBtn.gameObject.SetActive(false);
    }

    public void ShowDetail(PROrder data){
        mData = data;
        int _m_motion_id = data.motion_id;
        MCharacterMotionCSVStructure model = UIOwnticket.PRCharacterMotionList.Find( m_motion =>  m_motion.id == _m_motion_id);
        ScrollBody.text = string.Format("前ページで入力した セリフ\n{0}\n\n前ページで入力したモーション\n{1}\n\n前ページで入力した演出\n{2}", data.serif, model.display_name, data.description);
        ActionBtn.gameObject.SetActive(true);
        ActionBtn.GetComponentInChildren<Text>().text = "依頼する";
        ActionBtn.onClick.RemoveAllListeners();
        ActionBtn.onClick.AddListener(OnClickAction);
    }

    void OnClickAction(){
        // mData is the order stored by the last ShowDetail call.
        logic.data = mData;
        logic.complete = () => {
            SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "PROrder Complete.", "台本執筆", "ボイスの収録を依頼しました。");
            UIManager.Instance.HidePanel();
            UIManager.Instance.HidePanel();
        };
        logic.SendAPI();
    }

    protected override void OnInit(params object[] args) {}

    protected override void OnEnter(params object[] args) {}

    /// <summary>
    /// Pausing and resuming only toggle the cached object's visibility, so the displayed content
    /// survives.
    /// </summary>
    protected override void OnPause() {
        gameObject_Cache.SetActive(false);
    }

    protected override void OnExit() {
        DestroyThisPanel();
    }

    protected override void OnResume() {
        gameObject_Cache.SetActive(true);
    }

    protected override void BindListener() {}

}
