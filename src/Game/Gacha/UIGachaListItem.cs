/*
 * Displays one entry of the gacha list: its banner and its availability period. It keeps the model
 * so that a tap can open the detail panel with it. The gacha panel uses GenderType to filter
 * entries.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Gacha
{
    public class UIGachaListItem : MonoBehaviour
    {
        private System.Object _apiResponces;
        public int GenderType { get; private set; }

        public Image gachaImage;
        public Text GachaTermText;
        public Button btnItem;

        void Start()
        {

        }

        public void ItemConstructor(Api.GachaItemModel item)
        {
            _apiResponces = item;
            GenderType = item.gender_type;
            gachaImage.sprite = SingleMonoBehaviour<ResourcesManager>.Ins.GetGachaBanner(item.id);
            gachaImage.SetNativeSize();

            // A timestamp of 0 means no bound, and that side of the range is left blank. When both
            // are 0, the term text is cleared entirely. A gacha with only an end time shows
            // nothing before the tilde.
            string start_time = System.Utility.StringFormatFromTimeStamp(item.start_time, "yyyy/MM/dd");
            string end_time = System.Utility.StringFormatFromTimeStamp(item.end_time, "yyyy/MM/dd");

            if (item.start_time == 0)
                start_time = string.Empty;

            if (item.end_time == 0)
                end_time = string.Empty;

            if (item.start_time == 0 && item.end_time == 0)
                GachaTermText.text = string.Empty;
            else
                GachaTermText.text = string.Format("期間限定：{0} ~ {1}", start_time, end_time);

        }

        public void ShowGachaDetail()
        {
            // The stored model is given to ShowPanel; UIGachaDetail.OnEnter reads its first
            // argument as a GachaItemModel.
            UIManager.Instance.ShowPanel(UIPanelType.UIGachaDetailPanel, _apiResponces);
        }
    }
}
