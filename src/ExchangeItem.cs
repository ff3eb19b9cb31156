/*
 * One row of the voice exchange list. MyConstructor fills in the cost, the voice line and the
 * character icon from the CSV voice table, keyed by the row's voice id. UpdateItems dims the row
 * when the voice is already owned or the player cannot afford it. Clicking opens ExchangeDlg, and
 * when that dialog completes, the current exchange panel is rebuilt.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Api;

public class ExchangeItem : MonoBehaviour
{
    [SerializeField]
    private Text _bodyText;
    [SerializeField]
    private Text _itemCostText;
    [SerializeField]
    private Text _hasChangedText;

    public Image itemIcon;
    public GameObject ItemButtonParent;
    public Button Btn;

    private ExchangeList _apiModel;
    private Dictionary<int, MVoiceCSVStructure> _voiceDic;

    private void Awake()
    {
        Btn.onClick.AddListener(ShowExchangeDlg);
    }

    public void MyConstructor(ExchangeList apiModel)
    {
        _voiceDic = SingleMonoBehaviour<CSVManager>.Ins.VoiceDic;
        _apiModel = apiModel;
        _itemCostText.text = string.Format("×{0}", _apiModel.cost);
        // The voice id must be a key in VoiceDic, or the dictionary indexer throws.
        _bodyText.text = Utility.OverFormatter(_voiceDic[_apiModel.m_voice_id].line, 35);
        itemIcon.sprite = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterIconById(_voiceDic[_apiModel.m_voice_id].m_character_id);
    }

    public void TurnExchangedItem()
    {
        // GetOrAddComponent reuses a single CanvasGroup, so the alpha here and the interactable
        // flag in DisableOnClick are set on the same component.
        ItemButtonParent.GetOrAddComponent<CanvasGroup>().alpha = 0.4f;
        _hasChangedText.enabled = true;
        DisableOnClick();
    }

    public void DisableOnClick()
    {
        ItemButtonParent.GetOrAddComponent<CanvasGroup>().interactable = false;
    }

    public void ShowExchangeDlg()
    {
        ExchangeDlg dlg = UIManager.Instance.AddDialog<ExchangeDlg>("Prefabs/Other/Exchange/UIExchange_Dlg");
        dlg.MyConstructor(_apiModel);
        dlg._logic_complete = UpdateExchangePanel;
    }

    private void UpdateExchangePanel()
    {
        // The current panel must be a UIExchangePanel when the exchange completes.
        UIManager.Instance.CurrentPanelObject.GetComponent<UIExchangePanel>().UpdateThisPanel();
    }

    public void UpdateItems()
    {
        // Ownership is checked first: an owned voice is marked exchanged even if clips are short.
        // Example: an unowned voice costing 3 with 2 clips is darkened and made non-interactive.
        if (UpdateInformation.GetInstance.player_voice_list.Select(n => n.m_voice_id).Contains(_apiModel.m_voice_id))
        {
            TurnExchangedItem();
        }
        else if (PlayerInfo.GetInstance.clips_num < _apiModel.cost)
        {
            gameObject.GetComponent<DarkerButton>().SetDarker();
            DisableOnClick();
        }
    }
}
