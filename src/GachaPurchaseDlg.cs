/*
 * Fills a confirmation dialog for spending coins on a number of draws. When the caller marks the
 * draw as affordable, OK runs the caller's callback and the dialog shows the balance now and after
 * the cost. Otherwise the balance and OK button are hidden and the centred cancel button opens the
 * shop instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GachaPurchaseDlg : UIBaseDialog 
{
    public Text myCoinText;
    public Text diffText;
    public GameObject innerContent;
    public GameObject innerWarningText;

    UnityEngine.Events.UnityAction _complete;

	int PlayerCoin
	{
        // The balance counts paid and free coins together, e.g. 300 + 50 = 350.
        get { return Api.Player.GetInstance.coin + Api.Player.GetInstance.free_coin;}
	}

    protected override void Awake()
    {
        base.Awake();
    }

    public void IndicateReadyForGacha(int cost, int times, bool readyGacha = false, System.Action complete = null)
    {
		Title.text = "確認";
        ExistText.text = string.Format("こえ玉を消費し{0}回演技練習しますか？",times);
        ErrorText.text = "こえ玉が足りません。";
        // Affordability comes from the caller through readyGacha; cost is not compared with the
        // balance here.
        if (!readyGacha)
        {
            IndicateNotReadyForGacha(times);
        }
        else
        {
            okAction = complete;
            innerWarningText.SetActive(false);

            innerContent.SetActive(true);
            myCoinText.text = Utility.GemHighCut(PlayerCoin).ToString();
            // With 350 coins and a cost of 100 this shows 250, with each value passed through
            // Utility.GemHighCut first.
            diffText.text = Utility.GemHighCut(PlayerCoin - cost).ToString();

            CloseButton.gameObject.SetActive(false);
        }
    }

    void IndicateNotReadyForGacha(int times)
    {
        cancelAction = GoToShop;
        innerWarningText.SetActive(true);

        innerContent.SetActive(false);
        OkButton.gameObject.SetActive(false);
        CancelButton.transform.localPosition = new Vector2(0, 0);
        CancelButton.GetComponentInChildren<Text>().text = "購入する";
    }

    void GoToShop()
    {
        UIManager.Instance.ShowPanel(UIPanelType.UIShopPanel);
    }
}
