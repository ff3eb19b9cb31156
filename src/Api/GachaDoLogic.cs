/*
 * Requests a lottery draw at gacha/do. It packs m_gacha_id and mode into a GachaDoData, serializes
 * it with JsonUtility, and stores the UTF-8 bytes and the path.
 */
using UnityEngine;
using System.Text;

namespace Api
{
    /// <summary>
    /// ガチャ回す
    /// </summary>
	public class GachaDoLogic : APILogic
	{
        /// <summary>
        /// ガチャID
        /// </summary>
        [HideInInspector]
        public int m_gacha_id;
        /// <summary>
        /// 回数（1 or 10）
        /// </summary>
        [HideInInspector]
        public int mode;

        protected override void SetAPI()
        {
            // GachaDoDataに値を詰めてJSONに変換
            GachaDoData order = new GachaDoData();
            order.m_gacha_id = m_gacha_id;
            order.mode = mode;
            // Example: m_gacha_id 3 and mode 10 serialize to {"m_gacha_id":3,"mode":10}.
            string json = JsonUtility.ToJson(order);

            // 送るデータ準備
            byteArray = UTF8Encoding.UTF8.GetBytes(json);
            apiPath = "gacha/do";
        }

        public override void APICallback(string content)
        {

        }
    }

    /// <summary>
    /// Plain holder whose public field names become the JSON keys of the request body.
    /// </summary>
    public class GachaDoData
    {
        /// <summary>
        /// ガチャID
        /// </summary>
        public int m_gacha_id;
        /// <summary>
        /// 回数（1 or 10）
        /// </summary>
        public int mode;
    }
}
