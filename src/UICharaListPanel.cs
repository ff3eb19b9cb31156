/*
 * Character selection panel built from every CSV character, showing a large illustration plus
 * name, CV and description text. ShowBtnsForSignUp, ShowBtnsForVoiceCollage and
 * ShowBtnsForCollection set type to 0, 1 or 2 and choose the visible buttons; the latter two use
 * prListLogic, which InitData creates during OnInit. Its buttons send API logic components whose
 * completion callbacks open other panels with the character prefab, the previous model and the
 * character id. The previous model is the child at index 1 of the Live2dRoot object; it is hidden
 * while those panels open and reactivated in OnExit, which also unloads the sprites.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICharaListPanel : UIBase {
	CharaList mCharaList;
	CharaListNew mCharaListNew;
	public Button btn_back, btn_voice, btn_setting, btn_ok, btn_collection;
	public GameObject container_footer;
	public Image img_chara, img_chara_info, img_chara_back;
	public Text tips;
	/// <summary>
	/// One entry per CSV character in CSV order, shared by both carousels and released in
	/// UnloadResources.
	/// </summary>
	public List<CharaList.ItemData> itemDatas;
	/// <summary>
	/// Cached lazily at each use site; only looked up when the Live2dRoot has more than one child.
	/// </summary>
	Transform go_old;
	/// <summary>
	/// Also read by Item_CardCollage when it plays a voice.
	/// </summary>
	public int currentCharaId;
	public Api.VoicecollageLogic voicecollageLogic;
	public Api.PlayerCharacterLogic characterLogic;

	public Api.PRListLogic prListLogic;
	/// <summary>
	/// Set only by ShowBtnsForCollection; gates ToggleSetButton.
	/// </summary>
	bool isCollectionMode = false;

	// 0:新規登録から | 1:ボイス画面から | 2:コレクションから
	public int type;

	/// <summary>
	/// GetOrAddComponent reuses existing logic components, so repeated initialisation does not
	/// stack them.
	/// </summary>
	void InitData(){
		if(characterLogic == null){
			characterLogic = gameObject.GetOrAddComponent<Api.PlayerCharacterLogic>();
		}
		if(prListLogic == null){
			prListLogic = gameObject.GetOrAddComponent<Api.PRListLogic>();
		}
		if(voicecollageLogic == null){
			voicecollageLogic = gameObject.GetOrAddComponent<Api.VoicecollageLogic>();
		}
		if(mCharaListNew == null){
			mCharaListNew = gameObject.GetComponentInChildren<CharaListNew>(true);
		}
		mCharaList = GetComponentInChildren<CharaList>();
		if (mCharaList != null) {
			mCharaList.onStartRotate = () => {
				
			};
			// The older carousel clears then sets the body sprite, slides it in over the next
			// frames and re-evaluates the setting button.
			mCharaList.onValueChange = (CharaListItem item) => {
				currentCharaId = item.data.charaId;
				img_chara.sprite = null;
				img_chara.sprite = item.data.body;;
				img_chara.SetNativeSize();
				StartCoroutine(_DelayMoveIn());
				ToggleSetButton(currentCharaId);
			};
		}
		itemDatas = new List<CharaList.ItemData>();
		var charaList = SingleMonoBehaviour<CSVManager>.Ins.CharacterList;
		for(int i=0; i<charaList.Count; i++){
			CharaList.ItemData _item = new CharaList.ItemData();
			_item.charaId = charaList[i].id;
			_item.body = SingleMonoBehaviour<ResourcesManager>.Ins.GetIllustrationCharacterSelect(charaList[i].id);
			_item.head = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterSelectIconById(charaList[i].id);;
			itemDatas.Add(_item);
		}
		if(mCharaList!=null)
		mCharaList.Init(itemDatas);
		mCharaListNew.Init(itemDatas);
		// Falls back to id 2 when no player info is loaded or the player's id is 0; e.g. 0 becomes
		// 2, while 5 stays 5.
		int current_char_id = 2;
		if(Api.Model.GetInstance!=null && Api.Model.GetInstance.UPDATE_INFO!=null && Api.Model.GetInstance.UPDATE_INFO.player != null){
			current_char_id = Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id;
			if (current_char_id == 0)
			{
				current_char_id = 2;
			}
		}
		// The immediate path shows image and text with no sound effect, voice or button update.
		SetCurrentChara(current_char_id, true);
		mCharaListNew.onValueChange = (CharaListItem item) => {
			SetCurrentChara(item.data.charaId);
		};
	}

	void SetCurrentChara(int charaId, bool isImme = false)
	{
		currentCharaId = charaId;
		if (isImme)
		{
			img_chara.sprite = SingleMonoBehaviour<ResourcesManager>.Ins.GetIllustrationCharacterSelect(charaId);
			img_chara.SetNativeSize();
			SetCurrentCharaText(charaId);
			Debug.Log(img_chara.sprite);
		}
		else
		{
			// The image is refreshed only if one is already shown; the setting button, SE05 and
			// any list-view voice for the character follow in either case.
			if (img_chara.sprite != null)
			{
				img_chara.sprite = SingleMonoBehaviour<ResourcesManager>.Ins.GetIllustrationCharacterSelect(currentCharaId);
				img_chara.SetNativeSize();
				SetCurrentCharaText(currentCharaId);
			}

			ToggleSetButton(currentCharaId);
			SoundManager.Instance.PlaySE(SoundSE.SE05.ToString());
			var voice = SingleMonoBehaviour<CSVManager>.Ins.GetVoiceByCondition(charaId, ConditionConstants.CHARACTER_LIST_VIEW);
			if (voice != null)
			{
				SoundManager.Instance.PlayVoice(voice.id);
			}
		}
	}

	void SetCurrentCharaText(int chara_id){
		string name=SingleMonoBehaviour<CSVManager>.Ins.CharacterDic[chara_id].name;
		string cv_name=SingleMonoBehaviour<CSVManager>.Ins.CharacterDic[chara_id].cv_name;
		string info=SingleMonoBehaviour<CSVManager>.Ins.CharacterDic[chara_id].character_select_description;
		img_chara_info.transform.Find("txt_chara_name").GetComponent<Text>().text=name;
		img_chara_info.transform.Find("txt_chara_CVname").GetComponent<Text>().text="CV : "+cv_name;
		img_chara_info.transform.Find("txt_chara_info").GetComponent<Text>().text=info;

	}


	/// <summary>
	/// Waits a frame, slides the object to (1000, 340) over 0.3 s, then destroys it.
	/// </summary>
	IEnumerator _DelayMoveOut(GameObject go){
		yield return null;
		go.transform.DOLocalMove(new Vector3(1000, 340, 0f), 0.3f, true).OnComplete(
			()=>{
				Destroy(go);
			}
		);
	}

	/// <summary>
	/// Waits a frame, places the illustration at x 800 and hides the info text, then slides it to
	/// (0, 150) over 0.3 s with snapping. The text is filled on completion, so it shows whatever
	/// character is current at that moment, and it fades in over 0.1 s.
	/// </summary>
	IEnumerator _DelayMoveIn()
	{
		yield return null;

		img_chara.transform.localPosition = new Vector3(800, 340, 0f);

		var cg = img_chara_info.GetComponent<CanvasGroup>();

		cg.alpha = 0f;

		img_chara.transform.DOLocalMove(new Vector3(0f, 150f, 0f), 0.3f, true).OnComplete(
			() =>
			{
				SetCurrentCharaText(currentCharaId);

				cg.DOFade(1, 0.1f);
			}
		);
	}

	public void ShowBtnsForSignUp(UnityAction<int> okAction){
		type = 0;
		tips.transform.parent.gameObject.SetActive(true);
		tips.fontSize = 35;
		tips.text= "プロデュースするタレントを選んでください。";

		btn_back.gameObject.SetActive(false);
		btn_voice.gameObject.SetActive(false);
		btn_setting.gameObject.SetActive(false);

		btn_ok.gameObject.SetActive(true);

		// Listeners are cleared first so that repeated calls do not stack callbacks; the panel
		// closes before the callback receives the chosen id.
		btn_ok.onClick.RemoveAllListeners();
		btn_ok.onClick.AddListener(
			() =>
			{
				Close();
				okAction(currentCharaId);
			}
		);
	}

	public void ShowBtnsForVoiceCollage()
	{
		type = 1;
		prListLogic.SendAPI();

		btn_back.gameObject.SetActive(true);
		btn_voice.gameObject.SetActive(true);

		btn_setting.gameObject.SetActive(false);

		btn_ok.gameObject.SetActive(false);


	}

	public void ShowBtnsForCollection(){
		type = 2;
		isCollectionMode = true;
		prListLogic.SendAPI();

		btn_back.gameObject.SetActive(true);
		btn_collection.gameObject.SetActive(true);

		btn_setting.gameObject.SetActive(false);
		btn_voice.gameObject.SetActive(false);

		btn_ok.gameObject.SetActive(false);

		btn_collection.onClick.RemoveAllListeners();
		btn_collection.onClick.AddListener(
			() =>
			{
				var go = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterPrefab(currentCharaId, 1);
                int id = currentCharaId;
                // Looks for the previous model only if none is cached yet.
                if (!go_old && GameObject.FindGameObjectWithTag("Live2dRoot").transform.childCount > 1)
				{
					go_old = GameObject.FindGameObjectWithTag("Live2dRoot").transform.GetChild(1);
				}
				if (go_old)
				{
					go_old.gameObject.SetActive(false);
				}
				UIManager.Instance.ShowPanel(UIPanelType.UICardCollagePanel,go,go_old,id);
			}
		);

	}

    /// <summary>
    /// Outside collection mode the button is left as it is; otherwise it shows only when the viewed
    /// character differs from the current one.
    /// </summary>
    void ToggleSetButton(int IdOfCharacterInView)
    {
        if (!isCollectionMode)
        {
            return;
        }

        // setting button
        if (SingleMonoBehaviour<ResourcesManager>.Ins.CurrentCharacterId != IdOfCharacterInView)
        {
            btn_setting.gameObject.SetActive(true);
        }
        else
        {
            btn_setting.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Releases every head and body sprite, then any unused assets, and forces a garbage
	/// collection.
	/// </summary>
	void UnloadResources(){
		foreach(var item in itemDatas){
			Resources.UnloadAsset(item.head);
			Resources.UnloadAsset(item.body);
		}
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	protected override void OnInit (params object[] args)
	{
		if (GameObject.FindGameObjectWithTag("Live2dRoot").transform.childCount > 1)
		{
			go_old = GameObject.FindGameObjectWithTag("Live2dRoot").transform.GetChild(1);
		}
		InitData();		
	}

	protected override void BindListener ()
	{
		// 画面閉じる
		btn_back.onClick.AddListener(()=>{
			Close();
		});

		// ボイス編集画面へ
		btn_voice.onClick.AddListener(()=>{
			// The editing panel opens only after the voice-collage request completes, using the
			// character current at that moment.
			voicecollageLogic.m_character_id = currentCharaId;
			voicecollageLogic.complete = (
				() => {
					if(!go_old && GameObject.FindGameObjectWithTag("Live2dRoot").transform.childCount > 1){
						go_old = GameObject.FindGameObjectWithTag("Live2dRoot").transform.GetChild(1);
					}
					if(go_old){
						go_old.gameObject.SetActive(false);
					}
					var go = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterPrefab(currentCharaId, 1);
					var id = currentCharaId;
					UIManager.Instance.ShowPanel(UIPanelType.UIVoiceEditingPanel, go, go_old,id);
				}
			);
			voicecollageLogic.SendAPI();
		});

		// ログインキャラの設定
		btn_setting.onClick.AddListener(
			() =>
			{
				// On completion of the request this plays the selection voice, makes the character
				// current for HOME and shows a confirmation dialog. It also re-evaluates the
				// setting button, reports the change for tracking and clears the home panel's chat
				// text.
				characterLogic.m_character_id = currentCharaId;

				characterLogic.complete = (
					()=>{
						var voice = SingleMonoBehaviour<CSVManager>.Ins.GetVoiceByCondition(currentCharaId, ConditionConstants.CHARACTER_LIST_SELECT);
						if (voice != null)
						{
							SoundManager.Instance.PlayVoice(voice.id);
						}

						SingleMonoBehaviour<ResourcesManager>.Ins.SetCurrentCharacter(currentCharaId, "HOME");

						SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "CharacterChangeSucceededDlg", "設定完了", "メイン担当に設定しました。", null, null, null, null);

						ToggleSetButton(currentCharaId);

						TALRORA.AdjustTrackPoint.ChangeFavCharacter(currentCharaId);

                        // 雑談ダイアログ差し替え
                        UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel).GetComponent<UIHomePanel>().DeleteCharacterChatTxt();

                    }
				);
				characterLogic.SendAPI();
			}
		);


	}

	protected override void OnEnter (params object[] args)
	{
		OnBackKeyClick = Close;

		// The tips container is destroyed outright when it is active, not just hidden.
		if (tips != null && tips.gameObject.activeInHierarchy)
		{
			var tipsContainer = tips.rectTransform.parent.gameObject;
			Destroy(tipsContainer);
		}
	}

	protected override void OnPause ()
	{
		// Pausing hides the panel and silences any list voice.
		gameObject.SetActive(false);
		SoundManager.Instance.StopCurrentVoice();
	}

	protected override void OnResume ()
	{
		OnBackKeyClick = Close;
		gameObject.SetActive(true);
	}

	protected override void OnExit ()
	{
		SoundManager.Instance.StopCurrentVoice();
		// Restores the previous model hidden by the voice or collection buttons before resources
		// are unloaded and the panel is destroyed.
		if (!go_old)
		{
			if (GameObject.FindGameObjectWithTag("Live2dRoot").transform.childCount > 1)
			{
				go_old = GameObject.FindGameObjectWithTag("Live2dRoot").transform.GetChild(1);
			}
		}
		if (go_old)
		{
			go_old.gameObject.SetActive(true);
		}
		UnloadResources();
		DestroyThisPanel();
	}


}
