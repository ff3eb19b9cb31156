/*
 * Screen that lists voices which can be exchanged for clips. On entry it requests the list through
 * VoiceExchangeListLogic. When the request completes, it reads the response from the shared
 * Model's update info, runs the exchange tutorial hook, and rebuilds the rows and the clip count.
 * ExchangeItem calls UpdateThisPanel after an exchange, and that rebuild uses whatever apiData
 * SetThisApiResponse last stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Api;

[RequireComponent(typeof(VoiceExchangeListLogic))]
public class UIExchangePanel : UIBase
{
    public Image voiceExchangeBanner;
    public VoiceExchangeModel apiData;

    [SerializeField]
    private Transform parentTrOfListItem;
    [SerializeField]
    private Text _currentClipsNumText;
    [SerializeField]
    private Text _nolisetWordText;
    [SerializeField]
    private Text _limitDateRangeText;

    private VoiceExchangeListLogic logic;

    protected override void OnInit(params object[] args)
    {
        logic = gameObject.GetOrAddComponent<VoiceExchangeListLogic>();
        Utility.CreateOtherCategory(transform, "演技補習", 1);
    }

    protected override void BindListener(){}


    protected override void OnEnter(params object[] args)
    {
        logic.SendAPI();
        logic.complete = OnCalledApi;
        OnBackKeyClick = Close;
    }

    public void UpdateClipsNumText(){
        _currentClipsNumText.text = string.Format("×{0}", PlayerInfo.GetInstance.clips_num);
    }

    public void UpdateLimitRangeText(){
        // Builds the limited-period range text from the start and end timestamps of the model's
        // voice_exchange, formatted as year/month/day.
        var startDate = Utility.StringFormatFromTimeStamp(Model.GetInstance.UPDATE_INFO.voice_exchange.start_time, "yyyy/MM/dd");
        var endDate = Utility.StringFormatFromTimeStamp(Model.GetInstance.UPDATE_INFO.voice_exchange.end_time, "yyyy/MM/dd");
        _limitDateRangeText.text = string.Format("期間限定：{0}〜{1}", startDate, endDate);
    }

    public void OnCalledApi(){
        SetThisApiResponse();
        // アプリを開くか、APIか自動遷移でしか起動しないので、一応CommonControllerからコールする
        CommonController.Tutorial(TutorialPage.Exchange);
        UpdateThisPanel();
    }


    public void UpdateThisPanel(){
        CreateList();
        UpdateClipsNumText();
    }

    /// <summary>
    /// APIのレスポンスを取得する。
    /// </summary>
    public void SetThisApiResponse() {
        // CreateList reads this field rather than the model, so this must run before the first
        // rebuild.
        apiData = Model.GetInstance.UPDATE_INFO.voice_exchange;
    }


    private void SetBanner(){
        // The banner and date range are set only when both the asset bundle name and the resource
        // name are present; otherwise the previous sprite and text remain.
        if(apiData != null &&
           !string.IsNullOrEmpty(apiData.assetbundle_name) &&
           !string.IsNullOrEmpty(apiData.banner_resource_name)){
            voiceExchangeBanner.sprite = SingleMonoBehaviour<ResourcesManager>.Ins.GetVoiceExchangeBanner(apiData.assetbundle_name, apiData.banner_resource_name);
            voiceExchangeBanner.SetNativeSize();
            UpdateLimitRangeText();
        }
    }

    public void CreateList()
    {
        // Unity defers Destroy to the end of the frame, so the old rows are still in the container
        // while the new ones are added.
        CleanItemList();
        
        // A null or empty exchange_list shows the no-items message instead of rows.
        if (apiData != null && apiData.exchange_list != null && apiData.exchange_list.Length > 0)
        {
            SetBanner();
            foreach (var exchangeModelItem in apiData.exchange_list)
            {
                ExchangeItem exchangeItem = SingleMonoBehaviour<ResourcesManager>.Ins.GetPrefab<ExchangeItem>("Prefabs/Other/Exchange/UIExchangeItem");
                exchangeItem.MyConstructor(exchangeModelItem);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position.
                exchangeItem.transform.SetParent(parentTrOfListItem, false);
                // UpdateItems must come after MyConstructor because it reads the row's model.
                exchangeItem.UpdateItems();
            }
        }
        else
        {
            _nolisetWordText.enabled = true;
            _nolisetWordText.text = "現在、交換できるボイスはありません。";
        }
    }

    private void CleanItemList()
    {
        // Destroying children while iterating is fine here because destruction is deferred, so the
        // child list does not change during the loop.
        foreach (Transform item in parentTrOfListItem)
        {
            Destroy(item.gameObject);
        }
    }

    protected override void OnPause(){}

    protected override void OnResume()
    {
        OnBackKeyClick = Close;
    }

    protected override void OnExit(){
        CleanItemList();
        PlayDownAnimationAndDestroy();
    }
}
