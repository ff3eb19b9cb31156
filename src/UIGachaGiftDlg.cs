/*
 * Shows the items received with a gacha draw in two sections. The PR section has one row per entry
 * in the player PR list, showing the character icon and name. The gift section has one row per
 * gift that has a master record, showing its sprite and quantity. OnInit builds both sections,
 * hides the PR section when it is empty, and starts a coroutine. One frame later, that coroutine
 * plays a random character voice and makes the canvas group visible and interactable. Exiting
 * destroys the panel.
 */
using Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGachaGiftDlg : UIBase
{
    public Text Title;
    [Header("Gift Items")]
    public Transform GiftContents;
    public GameObject item_prefab;

    [Header("Pr Items")]
    public Transform PrContents;
    public GameObject PrItem;

    [Header("Item Resources.")]
    public List<GachaResultGiftItem> giftItems;

    /// <summary>
    /// Pairs a sprite with a gift; gift rows find their entry by comparing the sprite's asset name
    /// with the gift's resource_name.
    /// </summary>
    [System.Serializable]
    public class GachaResultGiftItem
    {
        public int id;
        public Sprite sprite;
        public Vector2 offsetPoint;
    }

    protected override void OnInit(params object[] args)
    {
        Title.text = "アイテム獲得";

        for (int i = 0; i < Model.GetInstance.API_INFO.player_pr_item_list.Count; i++)
        {
            // The PR prefab must contain the child paths bg/img_icon and bg/txt_item, and the
            // character must exist in CharacterDic.
            var itemObj = Instantiate(PrItem, PrContents);
            PlayerPRVoice pr = Model.GetInstance.API_INFO.player_pr_item_list[i];
            itemObj.transform.Find("bg/img_icon").GetComponent<Image>().sprite = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterIconById(pr.m_character_id);
            itemObj.transform.Find("bg/txt_item").GetComponent<Text>().text = string.Format("{0}\n白紙の台本をゲット!", SingleMonoBehaviour<CSVManager>.Ins.CharacterDic[pr.m_character_id].name);
            itemObj.SetActive(true);
        }

        PrContents.gameObject.SetActive(Model.GetInstance.API_INFO.player_pr_item_list.Count > 0);

        foreach(PlayerGiftItemModel giftModel in Model.GetInstance.API_INFO.player_gift_item_list)
        {
            MGiftItemCSVStructure item = SingleMonoBehaviour<CSVManager>.Ins.GiftList.Find(gift => gift.id == giftModel.m_gift_id);
            // Gifts without a master record are skipped. A matched gift needs an entry in
            // giftItems whose sprite is named after its resource_name.
            if (item != null)
            {
                GameObject itemObj = Instantiate(item_prefab, GiftContents);
                string resourceName = item.resource_name;

                Image itemImage = itemObj.transform.Find("img_icon").GetComponent<Image>();
                GachaResultGiftItem itemInfo = giftItems.Find(sp => sp.sprite.name == resourceName);
                itemImage.sprite = itemInfo.sprite;
                itemImage.SetNativeSize();
                // The position is reset after SetNativeSize so the icon sits at its parent's
                // origin whatever its size.
                itemImage.transform.localPosition = Vector2.zero;

                itemObj.transform.Find("txt_item").GetComponent<Text>().text = string.Format("×{0}", giftModel.num);
                itemObj.SetActive(true);
            }
        }

        StartCoroutine(_DelayShow());
    }

    IEnumerator _DelayShow()
    {
        // Waits one frame, so the voice and the canvas-group reveal happen after the frame in
        // which OnInit built the rows.
        yield return null;

        var voiceData = SingleMonoBehaviour<CSVManager>.Ins.GetRandomCharaVoiceByCondition(ConditionConstants.GACHA_GIFT_GET);
        // No voice plays when nothing matches the gift condition.
        if(voiceData != null)
            SoundManager.Instance.PlayVoice(voiceData.id, null, 0f, false, true, true);

        GetComponent<CanvasGroup>().alpha = 1.0f;
        GetComponent<CanvasGroup>().interactable = true;
    }

    protected override void BindListener()
    {
    }

    protected override void OnEnter(params object[] args)
    {
    }

    protected override void OnPause()
    {
    }

    protected override void OnResume()
    {
    }

    protected override void OnExit()
    {
        DestroyThisPanel();
    }
    
}
