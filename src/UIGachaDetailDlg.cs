/*
 * Detail dialog for a gacha. It lists the voices that can appear for each rarity and the
 * percentage for each rarity, plus fixed headings and notes. Awake sets the static texts. The
 * detail page then calls the description setters for non-empty rarities and SetRarity for the
 * rates, and finally activates the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Api;
using Game.Gacha;
using DG.Tweening;

/// <summary>
/// ガチャ詳細画面
/// </summary>
public class UIGachaDetailDlg : UIBaseDialog
{
    [SerializeField]
    private Text GetVoiceTitle;

    [SerializeField]
    private Text PerTitle;

    public Text RareText;
    public Text SRareText;
    public Text SSRareText;
    public Text RProbablityText;
    public Text SRProbabilityText;
    public Text SSRProbabilityText;
    public Text WarningTitleText;
    public Text WarningText;

    public GameObject RareView;
    public GameObject SRareView;
    public GameObject SSRareView;

    protected override void Awake()
    {
        base.Awake();

        Title.text = "詳細確認";
        GetVoiceTitle.text = "出現ボイス一覧";
        // The notes use embedded newlines to break lines at fixed points rather than relying on
        // wrapping.
        WarningText.text = "・排出ボイスは定期的に更新されます\n・「1日1回無料ガチャ」は毎日0時にリセットされ\nます。\n・「1日1回無料ガチャ」では、白紙の台本は排出さ\nれません\n・ガチャ開催期間は予告なく変更する場合があります\n・排出割合はボイスごとに異なります\n・おまけの排出割合は30%、「白紙の台本」の排出\n割合は0.12%です\n・それぞれの排出割合は少数第3位を切り捨てて表示\nしているため、合計が100%にならない場合がござ\nいます。\n・獲得ボイスは自動的にボイス一覧に追加されます。\n・既に所持しているボイスが重複して排出される場合\nがございます。\n・既に所有しているボイスを重複して獲得した場合、\n自動的に同レアリティの台本の一節に変換されます。\n・こえ玉（有償）とこえ玉（無償）を両方所持してい\nる場合、こえ玉（有償）が優先して消費されます。";
        WarningTitleText.text = "注意事項";
        PerTitle.text = "提供割合";

    }

    /// <summary>
    /// Each description setter activates its rarity's view as well as setting its text. A view
    /// whose setter is never called keeps the state the prefab gave it.
    /// </summary>
    public void SetRDescription(string str)
    {
        RareView.SetActive(true);
        RareText.text = str;
    }

    public void SetSRDescription(string str)
    {
        SRareView.SetActive(true);
        SRareText.text = str;
    }

    public void SetSSRDescription(string str)
    {
        SSRareView.SetActive(true);
        SSRareText.text = str;
    }

    /// <summary>
    /// Rates are whole numbers, so values of 80, 17 and 3 show as "80%", "17%" and "3%".
    /// </summary>
    public void SetRarity(int rPer, int srPer, int ssrPer)
    {
        RProbablityText.text = string.Format("R ・・・・・・・・{0}%", rPer);
        SRProbabilityText.text = string.Format("SR  ・・・・・・・{0}%", srPer);
        SSRProbabilityText.text = string.Format("SSR   ・・・・・・{0}%", ssrPer);
    }
    
}
