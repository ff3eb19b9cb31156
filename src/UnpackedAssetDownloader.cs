/*
 * Fetches notice images and finished PR voice WAV files by name, keeping each on the device after
 * the first download and in memory after the first load. Both kinds run as coroutines on this
 * singleton. A name that is empty or already cached is skipped, a file not on disk is downloaded
 * through DownloadingManager, and a file still absent afterwards is left out. Images are decoded
 * into Sprites and then complete is called. Sounds are read back through a file URL as AudioClips
 * with no callback, so callers learn of them only when GetDownloadSound stops returning null.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GarraRel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// アセットバンドルに入っていない個別ファイルのダウンロード
/// ・お知らせ画像：SERVER_DOWNLOAD_PATH/images/{名前} → CLIENT_IMAGES_PATH/{名前}（Sprite）
/// ・完成したPRボイス：SERVER_DOWNLOAD_PATH/sounds/{resource_code}.wav → CLIENT_SOUNDS_PATH/{resource_code}.wav（AudioClip）
/// 端末に保存済みならそれを読み込み、読み込んだものはメモリにキャッシュする。
/// </summary>
public class UnpackedAssetDownloader : SingleMonoBehaviour<UnpackedAssetDownloader>
{
    public const string SERVER_IMAGES_DIR = "images/";
    public const string SERVER_SOUNDS_DIR = "sounds/";
    const string SOUND_EXTENSION = ".wav";

    /// <summary>
    /// The caches are keyed by image name and by resource code; entries are only ever added, so a
    /// loaded asset stays for the lifetime of this object.
    /// </summary>
    Dictionary<string, Sprite> imageDic = new Dictionary<string, Sprite>();
    Dictionary<string, AudioClip> soundDic = new Dictionary<string, AudioClip>();

    //--------------------------------------------------
    // 画像
    //--------------------------------------------------

    /// <summary>
    /// お知らせ画像をまとめて取得し、全部終わったら complete を呼ぶ（取得できなかった画像は表示なし）
    /// </summary>
    public void InformationLoadDownloadImages(List<string> imageNames, UnityAction complete)
    {
        StartCoroutine(LoadOrDownloadImages(imageNames, complete));
    }

    IEnumerator LoadOrDownloadImages(List<string> imageNames, UnityAction complete)
    {
        foreach (var imageName in imageNames)
        {
            // A name listed twice, or already cached by an earlier call, is loaded only once.
            if (string.IsNullOrEmpty(imageName) || imageDic.ContainsKey(imageName))
            {
                continue;
            }
            string path = Path.Combine(PathConstant.CLIENT_IMAGES_PATH, imageName);
            if (!FileManager.Exists(path))
            {
                // Waits for the download to finish; whether it worked is judged only by the file
                // existing afterwards.
                yield return DownloadingManager.DownloadFile(SERVER_IMAGES_DIR + imageName, path);
            }
            if (FileManager.Exists(path))
            {
                // The 2x2 size is only a starting size; LoadImage resizes the texture to the
                // decoded image.
                var texture = new Texture2D(2, 2);
                // If decoding fails the file stays on disk but uncached, so a later call reads it
                // again without downloading.
                if (texture.LoadImage(File.ReadAllBytes(path)))
                {
                    // The sprite covers the whole texture with its pivot at the centre.
                    var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    sprite.name = imageName;
                    imageDic[imageName] = sprite;
                }
            }
        }
        // complete runs even when some images failed; if nothing needed downloading the coroutine
        // never yields, so complete runs before InformationLoadDownloadImages returns.
        if (complete != null)
        {
            complete();
        }
    }

    /// <summary>
    /// 取得済みのお知らせ画像（名前が空・未取得なら null）
    /// </summary>
    public Sprite GetDownLoadImage(string imageName)
    {
        Sprite sprite;
        if (string.IsNullOrEmpty(imageName) || !imageDic.TryGetValue(imageName, out sprite))
        {
            return null;
        }
        return sprite;
    }

    //--------------------------------------------------
    // サウンド
    //--------------------------------------------------

    /// <summary>
    /// 完成したPRボイスを端末から読み込む（なければダウンロードして保存する）
    /// </summary>
    public void LoadOrDownloadSounds(List<string> resourceCodes)
    {
        StartCoroutine(LoadOrDownloadSoundsProcess(resourceCodes));
    }

    IEnumerator LoadOrDownloadSoundsProcess(List<string> resourceCodes)
    {
        foreach (var code in resourceCodes)
        {
            if (string.IsNullOrEmpty(code) || soundDic.ContainsKey(code))
            {
                continue;
            }
            // The local file name is the code plus .wav, the same name used for the server path
            // below.
            string path = Path.Combine(PathConstant.CLIENT_SOUNDS_PATH, code + SOUND_EXTENSION);
            if (!FileManager.Exists(path))
            {
                yield return DownloadingManager.DownloadFile(SERVER_SOUNDS_DIR + code + SOUND_EXTENSION, path);
                if (!FileManager.Exists(path))
                {
                    // The download did not produce the file, so this code is skipped and not
                    // cached.
                    continue;
                }
            }
            // The saved file is read back through a file URL built from its full path and decoded
            // as WAV.
            using (var request = UnityWebRequestMultimedia.GetAudioClip("file://" + Path.GetFullPath(path), AudioType.WAV))
            {
                yield return request.SendWebRequest();
                // An empty error means success; on an error the file stays on disk and the code is
                // tried again, from disk, on the next call.
                if (string.IsNullOrEmpty(request.error))
                {
                    var clip = DownloadHandlerAudioClip.GetContent(request);
                    if (clip != null)
                    {
                        // The clip is named after its resource code.
                        clip.name = code;
                        soundDic[code] = clip;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 読み込み済みのPRボイス（未取得なら null）
    /// </summary>
    public AudioClip GetDownloadSound(string resourceCode)
    {
        AudioClip clip;
        if (string.IsNullOrEmpty(resourceCode) || !soundDic.TryGetValue(resourceCode, out clip))
        {
            return null;
        }
        return clip;
    }
}
