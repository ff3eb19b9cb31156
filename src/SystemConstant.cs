/*
 * Values kept on the device in PlayerPrefs: the device id the server gave at sign-up or
 * migration, the player's public user id (p_code) shown on the title, and whether the player
 * allows app notifications (1, the default, or 0).
 */
using UnityEngine;

public class SystemConstant
{
    const string DEVICE_ID_KEY = "DeviceID";
    const string P_CODE_KEY = "P_CODE";
    const string APP_NOTIFICATION_KEY = "isAppNotification";

    public static string DeviceID
    {
        get { return PlayerPrefs.GetString(DEVICE_ID_KEY, string.Empty); }
        set { SetString(DEVICE_ID_KEY, value); }
    }

    public static void ClearDeviceID()
    {
        PlayerPrefs.DeleteKey(DEVICE_ID_KEY);
        PlayerPrefs.Save();
    }

    public static string P_CODE
    {
        get { return PlayerPrefs.GetString(P_CODE_KEY, string.Empty); }
        set { SetString(P_CODE_KEY, value); }
    }

    /// <summary>プッシュ通知 1:ON 0:OFF</summary>
    public static int isAppNotification
    {
        get { return PlayerPrefs.GetInt(APP_NOTIFICATION_KEY, 1); }
        set
        {
            PlayerPrefs.SetInt(APP_NOTIFICATION_KEY, value);
            PlayerPrefs.Save();
        }
    }

    static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value ?? string.Empty);
        PlayerPrefs.Save();
    }
}
