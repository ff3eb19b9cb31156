using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 通知用クラス
/// 今回プルシュ通知のみ
/// </summary>
public class NotificationManager : SingleMonoBehaviour<NotificationManager>
{
    private const string DEV_USER_ID = "TALRORA-DEV";
    private const string PRO_USER_ID = "TALRORA-PRO";
    private const string AGE_TIME_FORMAT = "yyyy/MM/dd";
    private const string LAST_LOGIN_TIME_FORMAT = "yyyy/MM/dd tthh:mm:ss";


    bool _isiOSDeviceToken { get; set; }
    /// <summary>
    /// デバイスから
    ///
    /// by iOS APNs
    /// uniqueIdentifierで磨いている
    /// </summary>
    public string DeviceID { get; private set; }
    /// <summary>
    /// Remoteから ユーザーIDを生成する
    /// </summary>
    public string UserID { get; private set; }

    // Use this for initialization
    void Start () {

        // アプリが開いている際に通知を表示しない場合
        Repro.DisableInAppMessageOnActive();
        // Repro にユーザー情報を登録
        Repro.Setup("REPRO_APP_TOKEN");
        // 計測
        Repro.StartRecording();

        DeviceID = Repro.GetDeviceID();

        _isiOSDeviceToken = false;

        // 通知機能を有効にする：Android（プッシュ通知に使用する ID は Android SDK Listener Projectと同時に出力されるlog.txtからproject numberを参照してください）
        Repro.EnablePushNotification("PUSH_SENDER_ID");

        StartCoroutine(_GetDeviceToken());

        CleanNotification();
    }

    /// <summary>
    /// 呼び出してしまったら遷移するわ
    /// </summary>
    public void ShowInAppMessage() {
        Repro.ShowInAppMessage();
    }

    /// <summary>
    /// 通知の削除
    /// </summary>
    public void CleanNotification() {
#if UNITY_ANDROID
        using (AndroidJavaClass _plugin1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = _plugin1.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject _java = new AndroidJavaObject("com.sdk.PushPlugin"))
                {
                    _java.CallStatic("RemoveNotification",currentActivity,string.Empty);
                }
            }
        }
#endif
    }

    /// <summary>
    /// 主要KPI ファネル分析
    /// 主にないこのタイミング
    /// </summary>
    public void Track(string _track_name,string _product_id = null,string _value = null) {
        if (string.IsNullOrEmpty(_product_id) && string.IsNullOrEmpty(_value))
        {
            Repro.Track(_track_name);
            return;
        }

        if (string.IsNullOrEmpty(_product_id) || string.IsNullOrEmpty(_value)) {
            Repro.Track(_track_name);
            return;
        }

        Repro.TrackWithProperties(_track_name,new Dictionary<string, string>() { {_product_id,_value} } );
    }

    /// <summary>
    /// Repro にユーザー情報を登録
    /// </summary>
    public void SetUserProfile()
    {
        DateTime _now_date_time = System.Utility.DateFromTimeStamp(Api.Model.GetInstance.SYSTEM_INFO.current_time);
        DateTime _player_birthday = System.Utility.DateFromTimeStamp(Api.Model.GetInstance.UPDATE_INFO.player.birthday);

        int Age = _now_date_time.Year - _player_birthday.Year;
        Age -= _player_birthday > _now_date_time.AddYears(-Age) ? 1 : 0;

        Repro.SetStringUserProfile("Name", Api.Model.GetInstance.UPDATE_INFO.player.name);
        Repro.SetIntUserProfile("age",Age);
        Repro.SetDateUserProfile("lastLogin", _now_date_time);
        Repro.SetIntUserProfile("isNotification", SystemConstant.isAppNotification);
        Repro.SetIntUserProfile("Android", 1);
    }

    /// <summary>
    /// Repro にユーザー情報を登録
    /// </summary>
    public void UserRegister(bool _force = false)
    {
        UserID = Repro.GetUserID();

        if (string.IsNullOrEmpty(UserID) || _force || UserID == defaultUserID)
        {
            //ユーザー登録する
            string _id = Api.Model.GetInstance.UPDATE_INFO.player.id.ToString();
            //ユーザーIDの登録を行う
            Repro.SetUserID(_id);
            UserID = _id;
        }
    }

    private IEnumerator _GetDeviceToken() {
        yield return null;
    }

    private string defaultUserID
    {
        get
        {
            return Debug.isDebugBuild ? DEV_USER_ID : PRO_USER_ID;
        }
    }
}
