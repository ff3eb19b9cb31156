/*
 * Posts a planned charge amount and the player's birthday to charge/limit. SetAPI copies the two
 * fields into a LimitOrder, serializes it with JsonUtility, and stores the UTF-8 bytes and the
 * path for the base APILogic.
 */
using UnityEngine;
using System.Text;

namespace Api
{
    /// <summary>
    /// チャージ制限確認通信
    /// </summary>
	public class ChargeLimitLogic : APILogic
	{
        [HideInInspector]
        public int price;
        [HideInInspector]
        public string birthday;

        protected override void SetAPI()
        {
            // LimitOrderに値を詰めてJSONに変換
            LimitOrder order = new LimitOrder();
            order.price = price;
            order.birthday = birthday;
            // JsonUtility writes the keys price and birthday in field order, so price 500 becomes
            // "price":500.
            string json = JsonUtility.ToJson(order);

            // 送るデータ準備
            byteArray = UTF8Encoding.UTF8.GetBytes(json);
            apiPath = "charge/limit";
        }

        public override void APICallback(string content)
        {

        }
    }

    // 都度設定JSONを生成する際にクラスとして用意しておくと楽
    [System.Serializable]
    public class LimitOrder
    {
        /// <summary>
        /// 課金予定価格（円）
        /// </summary>
        public int price;
        /// <summary>
        /// 誕生日
        /// </summary>
        public string birthday;
    }
}
