/*
 * Confirmation dialog for exchanging a voice. MyConstructor shows the player's clip count before
 * and after paying the cost, and OK sends the exchange through a VoiceExchangeLogic, passing
 * _logic_complete on as its completion callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Api;

public class ExchangeDlg : UIBaseDialog
{
    [SerializeField]
    private Text currentAmount;
    [SerializeField]
    private Text diffAmount;

    private VoiceExchangeLogic logic;
    public UnityAction _logic_complete;
    private int _exchangeId;

    public void MyConstructor(ExchangeList apiModel)
    {
        currentAmount.text = PlayerInfo.GetInstance.clips_num.ToString();
        // Example: 10 clips with a cost of 3 shows 7.
        diffAmount.text = (PlayerInfo.GetInstance.clips_num - apiModel.cost).ToString();
        _exchangeId = apiModel.m_voice_exchange_id;
    }

    protected override void Awake()
    {
        logic = gameObject.GetOrAddComponent<VoiceExchangeLogic>();
        Title.text = "交換確認";
        ExistText.text = "このボイスを交換しますか？";
        okAction = ExecuteExchange;
        base.Awake();
    }

    private void ExecuteExchange()
    {
        // Values are copied onto the logic only when OK is pressed, so a _logic_complete assigned
        // after MyConstructor is still used.
        logic.exchangeId = _exchangeId;
        logic.complete = _logic_complete;
        logic.SendAPI();
    }
}
