/*
 * Sends analytics events to Adjust for registration, tutorial clear, favourite-character change,
 * first login of the day, payment and achievements. Each public method checks CAN_TRACK, builds an
 * AdjustEvent from its private token constant, attaches callback parameters and passes the event
 * to Adjust.Ins.trackEvent. The int overloads only convert to strings and call the string
 * versions. TodayFirstLogin and DeleteLastLoginCache share one PlayerPrefs key that holds the last
 * reported login date, which limits that event to one per date.
 */
using com.adjust.sdk;
using UnityEngine;

namespace TALRORA
{
    /// <summary>
    /// アドジャストで使う
    /// </summary>
    public class AdjustTrackPoint
    {
        /// <summary>
        /// 今日の最初のログイン
        /// </summary>
        private const string _TODAY_FIRST_LOGIN = "ADJUST_EVENT_TOKEN_TODAY_FIRST_LOGIN";

        /// <summary>
        /// ユーザー登録
        /// </summary>
        private const string _USER_REGISTER_TOKEN = "ADJUST_EVENT_TOKEN_USER_REGISTER"; //UserRegister

        /// <summary>
        /// チュートリアルクリア
        /// </summary>
        private const string _CLEAR_TUTORIAL = "ADJUST_EVENT_TOKEN_CLEAR_TUTORIAL"; //ClearTutorial

        /// <summary>
        /// お気に入りキャラクター変更
        /// </summary>
        private const string _FAV_CHARACTER = "ADJUST_EVENT_TOKEN_FAV_CHARACTER"; //ChangeFavCharacter

        /// <summary>
        /// 課金
        /// </summary>
        private const string _PAYMENT = "ADJUST_EVENT_TOKEN_PAYMENT"; //Payment

        /// <summary>
        /// タップ３００回
        /// </summary>
        private const string _TAP_ACHIEVEMENT = "ADJUST_EVENT_TOKEN_TAP_ACHIEVEMENT"; //TapAchievement

        /// <summary>
        /// スワイプ500回
        /// </summary>
        private const string _SWIPE_ACHIEVEMENT = "ADJUST_EVENT_TOKEN_SWIPE_ACHIEVEMENT"; //SwipeAchievement

        /// <summary>
        /// シャック１０回
        /// </summary>
        private const string _SHAKE_ACHIEVEMENT = "ADJUST_EVENT_TOKEN_SHAKE_ACHIEVEMENT"; //ShakeAchievement

        /// <summary>
        /// ギフト５つ使用しよう: 
        /// </summary>
        private const string _GIFT_ACHIEVEMENT = "ADJUST_EVENT_TOKEN_GIFT_ACHIEVEMENT"; //GiftAchievement

        /// <summary>
        /// お気に入りキャラクターと１時間: 
        /// </summary>
        private const string _FAV_OVER_TIME = "ADJUST_EVENT_TOKEN_FAV_OVER_TIME"; //FavOverTime1HourAchievement

        /// <summary>
        /// アドジャストが使うプレイヤーのログントークン
        /// </summary>
        private const string _PLAYER_ADJUST_LOGIN_KEY = "adjust-today-first-login-time";

        /// <summary>
        /// Day-resolution format for the stored login date, so any two timestamps on the same
        /// calendar day format equally and the daily event is not repeated.
        /// </summary>
        private const string _dateformat = "yyyy/MM/dd";

        /// <summary>
        /// Always true, so the early returns in the trackers never fire; every tracking method
        /// checks it first, which makes it the single switch for all events.
        /// </summary>
        private static bool CAN_TRACK { get { return true; } }
        
        public static void UserRegister(string _name, string _birthday)
        {
            if (!CAN_TRACK)
            {
                return;
            }

            // The token constant selects the Adjust event; name and birthday are attached as
            // given, with no checks for null or format.
            AdjustEvent _adjustTrackEvent = new AdjustEvent(_USER_REGISTER_TOKEN);
            _adjustTrackEvent.addCallbackParameter("player_name", _name);
            _adjustTrackEvent.addCallbackParameter("birthday", _birthday);
            Adjust.Ins.trackEvent(_adjustTrackEvent);
        }

        public static void ClearTutorial(int _character_id)
        {
            // Converts the ID to its decimal string and delegates, so the guard and the event
            // building exist only in the string overload.
            ClearTutorial(_character_id.ToString());
        }

        public static void ClearTutorial(string _character_id)
        {
            if (!CAN_TRACK)
            {
                return;
            }

            AdjustEvent _adjustTrackEvent = new AdjustEvent(_CLEAR_TUTORIAL);
            _adjustTrackEvent.addCallbackParameter("first_main_character", _character_id);
            Adjust.Ins.trackEvent(_adjustTrackEvent);
        }

        public static void ChangeFavCharacter(int _character_id)
        {
            ChangeFavCharacter(_character_id.ToString());
        }

        public static void ChangeFavCharacter(string _character_id)
        {
            if (!CAN_TRACK)
            {
                return;
            }

            AdjustEvent _adjustTrackEvent = new AdjustEvent(_FAV_CHARACTER);
            // Sent under change_main_character, whereas ClearTutorial sends the same kind of ID as
            // first_main_character.
            _adjustTrackEvent.addCallbackParameter("change_main_character", _character_id);
            Adjust.Ins.trackEvent(_adjustTrackEvent);
        }

        /// <summary>
        /// リモートに送る
        /// </summary>
        public static void TodayFirstLogin(string Userid, int NowTimeStamp)
        {
            if (!CAN_TRACK)
            {
                return;
            }

            // The same-day check compares these formatted strings, not raw timestamps, so calls at
            // any time within one day yield the same value.
            string _recordedDate = System.Utility.StringFormatFromTimeStamp(NowTimeStamp, _dateformat);

            //比較
            if (_recordedDate == PlayerPrefs.GetString(_PLAYER_ADJUST_LOGIN_KEY))
            {
                //同じならリモートに送らない
                return;
            }

            // The date is saved before the event is sent, so a later call on the same date returns
            // early even if sending failed; a different date string passes the check and
            // overwrites it.
            PlayerPrefs.SetString(_PLAYER_ADJUST_LOGIN_KEY, _recordedDate);

            AdjustEvent _adjustTrackEvent = new AdjustEvent(_TODAY_FIRST_LOGIN);
            _adjustTrackEvent.addCallbackParameter("talrora_app_id", Userid);
            Adjust.Ins.trackEvent(_adjustTrackEvent);
        }

        /// <summary>
        /// 最終ログインの記録を削除
        /// </summary>
        public static void DeleteLastLoginCache()
        {
            // Removing the stored date makes the next TodayFirstLogin send its event even if one
            // was already sent for that date.
            PlayerPrefs.DeleteKey(_PLAYER_ADJUST_LOGIN_KEY);
        }

        /// <summary>
        /// 課金する
        /// </summary>
        public static void Payment(int _amount)
        {
            if (!CAN_TRACK)
            {
                return;
            }

            AdjustEvent _adjustTrackEvent = new AdjustEvent(_PAYMENT);
            // The amount goes out twice, as a string callback parameter and as event revenue in
            // JPY; for 480 that is revenue "480" plus revenue 480 JPY.
            _adjustTrackEvent.addCallbackParameter("revenue", _amount.ToString());
            _adjustTrackEvent.setRevenue(_amount, "JPY");
            Adjust.Ins.trackEvent(_adjustTrackEvent);
        }

        public static void TapAchievement(int _count)
        {
            TapAchievement(_count.ToString());
        }

        public static void TapAchievement(string _count)
        {
            if (!CAN_TRACK)
            {
                return;
            }

            AdjustEvent _adjustTrackEvent = new AdjustEvent(_TAP_ACHIEVEMENT);
            // All achievement events use the same achievement parameter key, so only the event
            // token tells tap, swipe, shake, gift and time apart.
            _adjustTrackEvent.addCallbackParameter("achievement", _count);
            Adjust.Ins.trackEvent(_adjustTrackEvent);
        }

        public static void SwipeAchievement(int _count)
        {
            SwipeAchievement(_count.ToString());
        }

        public static void SwipeAchievement(string _count)
        {
            if (!CAN_TRACK)
            {
                return;
            }

            AdjustEvent _adjustTrackEvent = new AdjustEvent(_SWIPE_ACHIEVEMENT);
            _adjustTrackEvent.addCallbackParameter("achievement", _count);
            Adjust.Ins.trackEvent(_adjustTrackEvent);
        }

        public static void ShakeAchievement(int _count)
        {
            ShakeAchievement(_count.ToString());
        }

        public static void ShakeAchievement(string _count)
        {
            if (!CAN_TRACK)
            {
                return;
            }

            AdjustEvent _adjustTrackEvent = new AdjustEvent(_SHAKE_ACHIEVEMENT);
            _adjustTrackEvent.addCallbackParameter("achievement", _count);
            Adjust.Ins.trackEvent(_adjustTrackEvent);
        }

        public static void GiftAchievement(int _count)
        {
            GiftAchievement(_count.ToString());
        }

        public static void GiftAchievement(string _count)
        {
            if (!CAN_TRACK)
            {
                return;
            }

            AdjustEvent _adjustTrackEvent = new AdjustEvent(_GIFT_ACHIEVEMENT);
            _adjustTrackEvent.addCallbackParameter("achievement", _count);
            Adjust.Ins.trackEvent(_adjustTrackEvent);
        }

        public static void FavElapsedTimeAchievement(int ElapsedTime)
        {
            FavElapsedTimeAchievement(ElapsedTime.ToString());
        }

        public static void FavElapsedTimeAchievement(string ElapsedTime)
        {
            if (!CAN_TRACK)
            {
                return;
            }

            AdjustEvent _adjustTrackEvent = new AdjustEvent(_FAV_OVER_TIME);
            // Unlike the other achievements the value is an elapsed time, but it shares the
            // achievement key; its unit is whatever the caller passes.
            _adjustTrackEvent.addCallbackParameter("achievement", ElapsedTime);
            Adjust.Ins.trackEvent(_adjustTrackEvent);
        }
    }
}
