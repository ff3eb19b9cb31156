/*
 * Shows the voice collage slots saved for one character as pooled list items and routes the
 * actions on the selected item. OnInit positions the character model, reads the character's frame
 * data to size the pool, and builds one item per collage from the player's update data. Extending
 * the slot count costs coins through VoicecollageExtendLogic and rebuilds the list. The editor
 * button opens UIVoiceEditingAddPanel with the selected collage id, the character id and any clip
 * list cached in voiceDic, and that panel writes its saved list back through SetVoiceDicData.
 * Resetting a collage sends an update request and drops its cached list, while OnPause and
 * OnResume hide and restore the footer around the editor.
 */
using Api;
using Dialog;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events; using DG.Tweening;

public class UIVoiceEditingPanel : UIBase
{
    public UnityEngine.UI.Button btn_add;
    public UnityEngine.UI.Button btn_back;
    public UnityEngine.UI.Button btn_remove;
    public UnityEngine.UI.Button btn_voiceEditor;
    public UnityEngine.UI.ToggleGroup group;
    public GameObject foot;
    private List<Item_VoiceEditing> itemList;
    public short itemNum = 2;
    public GameObject live2dModel;
    public Api.VoicecollageUpdateLogic updateLogic;
    public Api.VoicecollageExtendLogic extendLogic;
    /// <summary>
    /// Clip lists keyed by collage id, in the slot encoding the editor uses; an absent key means
    /// nothing is cached.
    /// </summary>
    public Dictionary<int, List<int>> voiceDic = new Dictionary<int, List<int>>();
    /// <summary>
    /// Selected collage item; the remove and editor buttons do nothing while it is null.
    /// </summary>
    public Item_VoiceEditing presentItem;
    public ItemPool pool;
    public Transform mask;
    public CanvasGroup footCg;
    public RectTransform grid;
    public Image Bg;
    [HideInInspector]
    public int characterId;

    public List<VoicecollageListModel> voicecollageList;
    public SerifAnimations SerifViewer;

    /// <summary>
    /// Per-character frame data: max_num sizes the pool and caps the slot count, extend_cost prices
    /// an extension.
    /// </summary>
    private MVoiceCollageFrameCSVStructure frame;

    /// <summary>
    /// Same setup as the editor's viewer: transparent, at a fixed offset, drawn above its siblings.
    /// </summary>
    private void CreateSerifViewer()
    {
        SerifViewer = SingleMonoBehaviour<ResourcesManager>.Ins.GetPrefab<SerifAnimations>("Prefabs/Common/dialogue");
        SerifViewer.canvasGroup.alpha = 0f;
        SerifViewer.transform.SetParent(transform, false);
        SerifViewer.transform.localPosition = new Vector2(-5f, 610);
        SerifViewer.transform.SetAsLastSibling();
        SerifViewer.GetComponent<Canvas>().sortingOrder = 1;
    }

    void InitItem()
    {
        pool.Clear();
       

        if (voicecollageList == null)
        {
            voicecollageList = new List<VoicecollageListModel>();
        }

        voicecollageList = Model.GetInstance.UPDATE_INFO.voicecollage_list;


        if (itemList == null)
        {
            itemList = new List<Item_VoiceEditing>();
        }
        // Emptied along with the pool so a rebuild after an extension starts from no entries.
        itemList.Clear();

        for (int i = 0; i < voicecollageList.Count; i++)
        {
            // Items are numbered from 1 in list order.
            var num = (i + 1).ToString();
            // Once the collage count reaches frame.max_num the add button is destroyed so no
            // further extension can be requested; the check sits in the loop, so it runs only when
            // the list has entries.
            if (voicecollageList.Count == frame.max_num)
            {
                Destroy(btn_add.gameObject);
            }
            AddItem(num, voicecollageList[i]);
        }

    }

    public void AddItem(string num, VoicecollageListModel info)
    {
        GameObject newObj = pool.GetPooledGameObject();
        // Nothing is added when the pool returns no object.
        if (newObj == null)
        {
            return;
        }
        newObj.SetActive(true);

        var itemScript = newObj.GetComponent<Item_VoiceEditing>();
        if (itemScript == null)
        {
            return;
        }
        itemScript.SetShowData(num, group, info);

        itemList.Add(itemScript);

        // Beyond 3 items the grid pivots to the top and the scrollbar's sliding area is switched
        // on.
        if (itemList.Count > 3)
        {
            grid.pivot = new Vector2(0, 1);
            GameObject slidingArea = foot.transform.Find("Scroll Rect /Scrollbar/Sliding Area").gameObject;

            if (!slidingArea.activeInHierarchy)
            {
                slidingArea.SetActive(true);
            }
        }

        // While it exists, the add button is moved after the new item so it stays last.
        if (btn_add)
        {
            btn_add.transform.SetAsLastSibling();
        }
    }

    public void RemoveItem()
    {
        if (presentItem != null)
        {
            updateLogic.id = presentItem.id;
            updateLogic.type = 3;
            updateLogic.name = "-99";
            updateLogic.voices = "-99";
            // presentItem is read when the request completes, so the callback acts on whichever
            // item is selected then.
            updateLogic.complete = () =>
            {
                SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "RemoveItemDialogComplete", "ボイコラリセット", "リセットしました。", null, null, null, null);
                RemoveVoiceDicData(presentItem.id);
                btn_remove.gameObject.SetActive(false);
                presentItem.isHaveSound = false;
            };
            updateLogic.SendAPI();
        }
    }

    /// <summary>
    /// Replaces any existing entry; the list is stored as passed, not copied.
    /// </summary>
    public void SetVoiceDicData(int id, List<int> clipList)
    {
        if (voiceDic.ContainsKey(id))
        {
            voiceDic.Remove(id);
        }
        voiceDic.Add(id, clipList);
    }

    /// <summary>
    /// Returns null when nothing is cached; the editor then keeps its slots as they are.
    /// </summary>
    public List<int> GetVoiceDicData(int id)
    {
        return voiceDic.ContainsKey(id) ? voiceDic[id] : null;
    }

    public void RemoveVoiceDicData(int id)
    {
        if (voiceDic.ContainsKey(id))
        {
            voiceDic.Remove(id);
        }
    }

    private void SetBackgroundImage()
    {
        Bg.sprite = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterBack(this.characterId);
    }

    /// <summary>
    /// args[0] is the character model and args[2] the character id; args[1] is not read here. The
    /// frame lookup must come before pool.OnAwake and InitItem, which use max_num.
    /// </summary>
    protected override void OnInit(params object[] args)
    {
        CreateSerifViewer();

        btn_remove.gameObject.SetActive(false);
        live2dModel = args[0] as GameObject;
        characterId = System.Convert.ToInt32(args[2]);
        SingleMonoBehaviour<ResourcesManager>.Ins.SetCharacterPositionAndScale(live2dModel, characterId, "VOICE_COLLAGE");

        frame = SingleMonoBehaviour<CSVManager>.Ins.VCFrameDic[characterId];

        pool.OnAwake(frame.max_num);
        InitItem();
        SetBackgroundImage();
        CommonController.Tutorial(TutorialPage.VoiceCollage);
    }

    protected override void BindListener()
    {
        btn_add.onClick.AddListener(() =>
        {
            // Paid and free coins are summed and compared with the frame's extension cost; a
            // shortfall offers the shop instead.
            var money = Model.GetInstance.UPDATE_INFO.player.coin + Model.GetInstance.UPDATE_INFO.player.free_coin;
            var cost = frame.extend_cost;
            if(money < cost)
            {
                string msg = "拡張しますか？\n\n<color=#FF215A>こえ玉が足りません</color>";
                var common_dialog =  UIManager.Instance.AddDialog<Dialog.UIDialog>("Prefabs/Common/Dialog/UIDialog");
                common_dialog.GoShopDialog("dialog", "ボイコラ枠拡張", msg, ()=> {
                    UIManager.Instance.ShowPanel(UIPanelType.UIShopPanel);
                }, null);
            }
            else
            {
                var dialog = UIManager.Instance.AddDialog<Dialog.UIDialog_addItem>("Prefabs/VoiceCollage/UIDialog_addItem");
                dialog.Init(DialogButtonType.Dual, "ItemDialog", "ボイコラ枠拡張", "拡張しますか？", () =>
                {
                    extendLogic.m_character_id = this.characterId;
                    // After a successful extension the list is rebuilt and the home panel
                    // refreshes its data.
                    extendLogic.complete = () =>
                    {
                        InitItem();
                        var main = UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel) as UIHomePanel;
                        main.RefreshData();
                    };

                    extendLogic.SendAPI();
                }, null, "はい", "いいえ");
            }
           
        });
        btn_remove.onClick.AddListener(() =>
        {
            if (presentItem == null)
            {
                return;
            }
            // Resetting is offered only for a collage that already has sound; otherwise an error
            // dialog is shown.
            if (presentItem.isHaveSound)
            {
               
                SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Dual, "RemoveItemDialog", "ボイコラリセット",
                    "選択したボイコラの内容を\nリセットします。\nよろしいでしょうか？", RemoveItem, null, null, null);
            }
            else
            {
                SingleMonoBehaviour<ResourcesManager>.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "RemoveItem_error", "エラー", "削除できません",
                  null, null, null, null);
            }
                

        });
        btn_voiceEditor.onClick.AddListener(() =>
        {
            if (presentItem == null)
            {
                return;
            }
            // Passes the collage id, the character id and the cached list in the order
            // UIVoiceEditingAddPanel.OnInit reads them.
            List<int> list = GetVoiceDicData(presentItem.id);
            UIManager.Instance.ShowPanel(UIPanelType.UIVoiceEditingAddPanel, presentItem.id, characterId, list);
        });

        btn_back.onClick.AddListener(OnButtonBackClick);
    }

    /// <summary>
    /// Leaves the playback view: stops voices, fades the home header and footer back in and
    /// re-enables their input; the back-key handler is restored only after the footer fade
    /// completes.
    /// </summary>
    public void OnButtonBackClick()
    {
        StopSound();

        var cg = UIManager.Instance.GetPanelObject(UIPanelType.UIHomePanel).transform.Find("header_Container").GetComponent<CanvasGroup>();
        cg.DOFade(1, 0.5f).OnComplete(()=> {
            cg.blocksRaycasts = true;
        });
        SerifViewer.Hide(0.5f);
        footCg.DOFade(1, 0.5f).OnComplete(() =>
        {
            OnBackKeyClick = DeviceBackKeyHandler;
        });
        footCg.blocksRaycasts = true;
        footCg.interactable = true;
        btn_back.gameObject.SetActive(false);
    }

    private void DeviceBackKeyHandler()
    {
        // btn_back is visible only in that view, so the back key either leaves it or closes the
        // panel.
        if (btn_back.gameObject.activeSelf)
        {
            OnButtonBackClick();
        }
        else
        {
            Close();
        }
    }

    void StopSound()
    {
        SoundManager.Instance.StopMultiSoundCoroutine();
        AnimController.StopCurrentAnimationWithVoice();
        SoundManager.Instance.voiceSource.clip = null;
    }

    protected override void OnEnter(params object[] args)
    {
        OnBackKeyClick = DeviceBackKeyHandler;
    }

    /// <summary>
    /// Hides the close button and footer while another panel covers this one.
    /// </summary>
    protected override void OnPause()
    {
        closeBtn.gameObject.SetActive(false);
        foot.gameObject.SetActive(false);
    }

    protected override void OnResume()
    {
        closeBtn.gameObject.SetActive(true);
        foot.gameObject.SetActive(true);
        // The remove button follows presentItem.isHaveSound, which the editor sets to true after a
        // save.
        if (presentItem)
        {
            if (presentItem.isHaveSound)
            {
                btn_remove.gameObject.SetActive(true);
            }
            else
            {
                btn_remove.gameObject.SetActive(false);
            }
            OnBackKeyClick = DeviceBackKeyHandler;
        }
    }

    protected override void OnExit()
    {
        // The model passed in OnInit is destroyed along with the panel.
        Destroy(live2dModel);
        DestroyThisPanel();
    }
}
