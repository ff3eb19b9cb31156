/*
 * A single entry in the card-collage voice list. SetData fills it from a voice CSV record and
 * SetPRShowdata fills it from a player PR voice; each of these first joins the toggle to the
 * parent's ToggleGroup. Turning the toggle on registers the entry with the collage panel and plays
 * its voice. It also fades out the home header and slides the scroll container off-screen, and
 * OnVoiceComplete reverses this when playback ends. Awake caches the home and collage panels, so
 * both must already exist when an entry is created.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Item_CardCollage : MonoBehaviour {
	/// <summary>
	/// Picks which one of the three icon Images SetIconActive leaves enabled.
	/// </summary>
	private enum IconType
	{
		Nomal = 0,
		Rarity = 1,
		Achievement = 2
	}
	/// <summary>
	/// Selects the PR branch in OnToggleClick, where pr must have been set by SetPRShowdata; info
	/// is used otherwise.
	/// </summary>
	public bool isPR;
	MVoiceCSVStructure info;
	Toggle tog;
	Transform scrollObj;
	GameObject header;
	Text txt_dialogue;
	public Text txt_num,txt_content,txt_situation;

	public Image nomalIcon,rarityIcon,achievementIcon;
	public Sprite[] icons;

	public GameObject img_1,imag_2;

	Api.PlayerPRVoice pr;
	UICardCollagePanel mUICardCollagePanel;
	AnimController animController;

	string motionStr;
	AutoTextFitter autoTextFitter;

	private void Awake ()
	{
		tog = GetComponent<Toggle> ();
		tog.onValueChanged.AddListener (OnToggleClick);
		// The header lives under the home panel and is forced visible whenever an entry wakes.
		header = UIManager.Instance.GetPanelObject(UIPanelType.UIHomePanel).transform.Find("header_Container").gameObject;
		header.SetActive(true);

		mUICardCollagePanel = UIManager.Instance.GetUIPanel(UIPanelType.UICardCollagePanel) as UICardCollagePanel;
		animController = mUICardCollagePanel.live2dModel.GetComponent<AnimController>();
		autoTextFitter = mUICardCollagePanel.autoTextFitter;
	}

	void OnVoiceComplete()
	{
		// Returns the scroll container to local y -105 at full opacity, undoing the move to -1350
		// and the fade made in OnToggleClick; each tween lasts 0.5 s.
		scrollObj.DOLocalMoveY(-105f, 0.5f);
		scrollObj.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);

		header.SetActive(true);
		header.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);

		mUICardCollagePanel.SerifViewer.Hide(0.5f);
	}

	private void OnToggleClick (bool isOn)
	{
		if (isOn)
		{
            var _main = UIManager.Instance.GetUIPanel(UIPanelType.UICardCollagePanel) as UICardCollagePanel;

            _main.SetPresentItem(this);

            img_1.SetActive(true);

			#region

			// Play current Sound
			if (isPR)
			{
				var resourceCode = pr.detail.resource_code;
				var voice = SingleMonoBehaviour<UnpackedAssetDownloader>.Ins.GetDownloadSound(resourceCode);

				// The motion name comes from the CSV motion table keyed by the PR detail's
				// motion_id and is passed with the serif to the voice player.
				motionStr = SingleMonoBehaviour<CSVManager>.Ins.CharacterMotionDic[pr.detail.motion_id].name;

				SoundManager.Instance.PlayVoiceSource(pr.m_character_id, pr.detail.serif, motionStr, voice, OnVoiceComplete, 0f, false, true, false, true);
			}
			else
			{
				SoundManager.Instance.PlayVoice(info.id, OnVoiceComplete, 0f, false, true, true);
			}

			var charaId = (UIManager.Instance.GetUIPanel(UIPanelType.UICharaListPanel) as UICharaListPanel).currentCharaId;
			UpdateCharacterNameTxt(charaId);

			header.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).OnComplete(
				() =>
				{
					header.SetActive(false);
				}
			);

			// The scroll container is the great-grandparent of this entry; it is stored so that
			// OnVoiceComplete can move the same object back.
			scrollObj = transform.parent.parent.parent;
			scrollObj.DOLocalMoveY(-1350f, 0.5f);
			scrollObj.GetComponent<CanvasGroup>().DOFade(0f, 0.5f);
			#endregion
		}
		else
		{
			// Switching off only hides the highlight; the playing voice is left alone.
			img_1.SetActive(false);
		}
	}

	public void SetData (MVoiceCSVStructure info)
	{
		this.info = info;
		SetShowData();
	}

	void SetShowData ()
	{
		SetToggleGroup ();
		txt_num.text = info.collection_number.ToString();

		// Removes CRLF, lone CR and LF so the line is one run of text before OverFormatter applies
		// its 22 limit.
		var _s = System.Text.RegularExpressions.Regex.Replace(info.line, @"\r\n?|\n", string.Empty);
		txt_content.text = System.Utility.OverFormatter(_s,22);
		if(!string.IsNullOrEmpty(info.situation)){
			// Keeps at most the first 9 characters, e.g. a 12-character situation shows 9. A null
			// or empty situation leaves the previous text.
			txt_situation.text = info.situation.Length>9? info.situation.Substring(0,9) : info.situation.Substring(0, info.situation.Length);
		}

		// Category 2 wins over rarity. The icon index is 0 for rarity 1, 1 for rarity 2, 2 for
		// rarity 3, 3 for any other rarity and 4 for category 2, so icons needs at least five
		// sprites.
		if (info.category == 2)
		{
			//特技 - 実績
			achievementIcon.sprite = icons[4];
			SetIconActive(IconType.Achievement);
		}else{
			if (info.rarity == 1)
			{
				//レア
				rarityIcon.sprite = icons[0];
				SetIconActive(IconType.Rarity);
			}else if (info.rarity == 2)
			{
				//SR
				rarityIcon.sprite = icons[1];
				SetIconActive(IconType.Rarity);

			}else if (info.rarity == 3)
			{
				//UR
				rarityIcon.sprite = icons[2];
				SetIconActive(IconType.Rarity);

			}else
			{
				nomalIcon.sprite = icons[3];
				SetIconActive(IconType.Nomal);
			}
		}
	}

	/// <summary>
	/// PR entries set only the number and the serif; the icons and situation keep whatever they
	/// showed.
	/// </summary>
	public void SetPRShowdata(Api.PlayerPRVoice pr)
	{
		SetToggleGroup();
		this.pr = pr;
		txt_num.text = pr.detail.voice_no;
		txt_content.text = pr.detail.serif;
	}

	void SetToggleGroup ()
	{
		// Takes the group from the immediate parent, so that only one entry in the same list can
		// be on at a time.
		tog.group = transform.parent.GetComponent<ToggleGroup>();
	}


	void SetIconActive(IconType iconType)
	{
		nomalIcon.enabled = iconType == IconType.Nomal;
		rarityIcon.enabled= iconType == IconType.Rarity;
		achievementIcon.enabled= iconType == IconType.Achievement;
	}
	void UpdateCharacterNameTxt(int characterId){
	}
}
