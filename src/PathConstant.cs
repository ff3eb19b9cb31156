/*
 * Addresses and local paths. SERVER_PATH is the API root: the "url" of Resources/Config/Server
 * followed by APIConstant.PREFIX, until something (the review_url of a reply) replaces it.
 * SERVER_DOWNLOAD_PATH is the resource server's root from the systeminfo reply. The downloaded
 * asset bundles, images, sounds and the four version lists live under persistentDataPath.
 * Folder paths end in "/".
 */
using System;
using UnityEngine;

public class PathConstant
{
    [Serializable]
    class ServerSetting
    {
        public string url;
    }

    static string serverPath;
    static string serverDownloadPath;

    /// <summary>APIのURL（末尾は/）</summary>
    public static string SERVER_PATH
    {
        get
        {
            if (string.IsNullOrEmpty(serverPath))
            {
                var setting = Resources.Load<TextAsset>("Config/Server");
                string url = setting != null ? JsonUtility.FromJson<ServerSetting>(setting.text).url : null;
                if (string.IsNullOrEmpty(url))
                {
                    Debug.LogError("Resources/Config/Server has no url");
                    return string.Empty;
                }
                serverPath = WithSlash(url) + APIConstant.PREFIX;
            }
            return serverPath;
        }
        set { serverPath = WithSlash(value); }
    }

    /// <summary>リソースサーバーのURL（末尾は/）</summary>
    public static string SERVER_DOWNLOAD_PATH
    {
        get { return serverDownloadPath; }
        set { serverDownloadPath = WithSlash(value); }
    }

    public static string CLIENT_ASSETBUNDLES_PATH { get { return Application.persistentDataPath + "/AssetBundles/"; } }
    public static string CLIENT_IMAGES_PATH { get { return Application.persistentDataPath + "/Images/"; } }
    public static string CLIENT_SOUNDS_PATH { get { return Application.persistentDataPath + "/Sounds/"; } }

    /// <summary>ダウンロード済みのCSVのバージョンリスト</summary>
    public static string CLIENT_CLIENT_VERSION_CSV { get { return Application.persistentDataPath + "/client_version.csv"; } }
    /// <summary>ダウンロード済みのアセットのバージョンリスト</summary>
    public static string CLIENT_CLIENT_RESOURCE_VERSION_CSV { get { return Application.persistentDataPath + "/client_resource_version.csv"; } }
    /// <summary>サーバーから取得したCSVのバージョンリスト</summary>
    public static string CLIENT_SERVER_VERSION_CSV { get { return Application.persistentDataPath + "/server_version.csv"; } }
    /// <summary>サーバーから取得したアセットのバージョンリスト</summary>
    public static string CLIENT_SERVER_RESOURCE_VERSION_CSV { get { return Application.persistentDataPath + "/server_resource_version.csv"; } }

    static string WithSlash(string url)
    {
        return string.IsNullOrEmpty(url) || url.EndsWith("/") ? url : url + "/";
    }
}
