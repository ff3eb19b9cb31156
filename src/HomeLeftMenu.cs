/*
 * Slide-out left menu on the home screen that switches between top-level panels. Awake wires close
 * and back to the hide animation, gives every child menu item the enabled and disabled sprites,
 * binds each navigation button, and marks home as current. Each navigation handler hides the menu,
 * pops panels back to home, shows its target panel if it has one, and marks its button as current.
 * SetCurrentButton reactivates the previous button before it deactivates the new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeLeftMenu : MonoBehaviour {

	public GameObject menu;
	public Button btn_home;
	public Button btn_boikora;
	public Button btn_other;
	public Button btn_gacha;
	public Button btn_gift;
	public Button btn_connection;
	public Button btn_close;
	public Button btn_back;

	//png sprite_enable
	public Sprite sprite_enable_item;
	
	//png sprite_disable
	public Sprite sprite_disable_item;

    /// <summary>
    /// Button whose menu item is shown as inactive. After Awake it is always set, starting with
    /// btn_home.
    /// </summary>
    private Button currentInActiveButton;

    private const string SHOW_MENU = "ShowMenu";
	private const string HIDE_MENU = "HideMenu";

	void Awake()
    {
		OnInit();
        BindListener();
        SetCurrentButton(btn_home);

    }

    void OnInit()
    {
		btn_back.onClick.AddListener(() => {
			PlayOut();
		});

		btn_close.onClick.AddListener(() => {
			PlayOut();
		});
		// The true argument includes inactive children, so hidden items also receive the sprites.
		UIHomeLeftMenuItem[] items = GetComponentsInChildren<UIHomeLeftMenuItem>(true);
		for (int i = 0; i < items.Length; i++) {
			items[i].sprite_enable_back = sprite_enable_item;
			items[i].sprite_disable_back = sprite_disable_item;
		}
    }

    void BackToHomeRoot()
    {
		SoundManager.Instance.PlaySE(SoundSE.SE01.ToString());
        // Pops panels one at a time until a UIHomePanel is current, so a panel shown next sits
        // directly above home.
        while (UIManager.Instance.currentPanel.GetType() != typeof(UIHomePanel))
        {
            UIManager.Instance.HidePanel();
        }
    }

    void BindListener()
    {
		//ホーム
		btn_home.onClick.AddListener(delegate () {

			if (UIManager.Instance.currentPanel != UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel)) {
				PlayOut();
				BackToHomeRoot();
				SetCurrentButton(btn_home);
			}
		});
		//ボイコラ
		btn_boikora.onClick.AddListener(delegate() {

			// Rebuilds the chara list when it isn't current or was opened with a type other than
			// 1. For example, if the list is showing with type 2 from the connection button, this
			// button reopens it for voice collage.
			if (UIManager.Instance.currentPanel != UIManager.Instance.GetUIPanel(UIPanelType.UICharaListPanel) ||
			   (UIManager.Instance.GetUIPanel(UIPanelType.UICharaListPanel) != null && UIManager.Instance.GetUIPanel<UICharaListPanel>(UIPanelType.UICharaListPanel).type != 1)) {
				PlayOut();
				BackToHomeRoot();
				UIManager.Instance.ShowPanel(UIPanelType.UICharaListPanel);
				UICharaListPanel panel = UIManager.Instance.currentPanel as UICharaListPanel;
				panel.ShowBtnsForVoiceCollage();				
				SetCurrentButton(btn_boikora);
			}
		});
		//その他
		btn_other.onClick.AddListener(delegate() {
			// Besides the panel check, this handler also does nothing when btn_other is already
			// the current button.
			if (UIManager.Instance.currentPanel != UIManager.Instance.GetUIPanel(UIPanelType.UIOtherTopPanel) && currentInActiveButton != btn_other) {
				PlayOut();
				BackToHomeRoot();
				UIManager.Instance.ShowPanel(UIPanelType.UIOtherTopPanel);
				SetCurrentButton(btn_other);
			}
		});
		//ガチャ
		btn_gacha.onClick.AddListener(delegate() {
			if (UIManager.Instance.currentPanel != UIManager.Instance.GetUIPanel(UIPanelType.UIGachaPanel)) {
				PlayOut();
				BackToHomeRoot();
				UIManager.Instance.ShowPanel(UIPanelType.UIGachaPanel);
				SetCurrentButton(btn_gacha);
			}
		});

		//ギフト
		btn_gift.onClick.AddListener(delegate() {
			if (UIManager.Instance.currentPanel != UIManager.Instance.GetUIPanel(UIPanelType.UIGiftPanel)) {
				PlayOut();
				BackToHomeRoot();
                // The sibling object named dialogue is passed to ShowPanel together with the gift
                // panel type.
                Transform dialogue = transform.parent.Find("dialogue");
                UIManager.Instance.ShowPanel(UIPanelType.UIGiftPanel, dialogue);
                SetCurrentButton(btn_gift);
			}
		});

		//つながり
		btn_connection.onClick.AddListener(delegate() {
			// Same check as the voice-collage button but with type 2, so each of the two list
			// modes can switch to the other.
			if (UIManager.Instance.currentPanel != UIManager.Instance.GetUIPanel(UIPanelType.UICharaListPanel) ||
				(UIManager.Instance.GetUIPanel(UIPanelType.UICharaListPanel) != null && UIManager.Instance.GetUIPanel<UICharaListPanel>(UIPanelType.UICharaListPanel).type != 2)) {
				PlayOut();
				BackToHomeRoot();
				UIManager.Instance.ShowPanel(UIPanelType.UICharaListPanel);
				UICharaListPanel panel = UIManager.Instance.currentPanel as UICharaListPanel;
				panel.ShowBtnsForCollection();
				SetCurrentButton(btn_connection);
			}
		});
	}

	/// <summary>
	/// Restores raycasts and the active look on the previous button, then sets the new button's
	/// item inactive. The new button's Image raycastTarget is left unchanged here.
	/// </summary>
	public void SetCurrentButton (Button btn) {
		if (currentInActiveButton != null) {
			currentInActiveButton.GetComponent<Image> ().raycastTarget = true;
			currentInActiveButton.GetComponent<UIHomeLeftMenuItem>().SetActive(true);
		}
		btn.GetComponent<UIHomeLeftMenuItem>().SetActive(false);
		currentInActiveButton = btn;
	}

    /// <summary>
    /// Plays the legacy Animation clip named ShowMenu. PlayOut below plays HideMenu the same way.
    /// </summary>
    public void PlayEnter()
    {
		this.GetComponent<Animation>().Play(SHOW_MENU);
    }

    public void PlayOut()
    {
		this.GetComponent<Animation>().Play(HIDE_MENU);
    }
}
