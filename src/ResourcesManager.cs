using Dialog;
using GarraRel;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResourcesManager : SingleMonoBehaviour<ResourcesManager>
{
    const string jsonPath = "Config";         //json
    const string audioPath = "Audios";        //音频
    private AssetBundle mAssetbundleVoiceSE;  //音频(SE)
    public GameObject currentCharacter;       //キャラ
    private int currentCharacterId = -1;
    private AssetBundle mAssetbundleVoiceBGM; //音频(BGM)

    public int CurrentCharacterId
    {
        get { return currentCharacterId; }
    }

    private void Start()
    {
        currentCharacterId = -1;
    }

    // json
    public TextAsset GetJsonText(string name)
    {
        return LoadJsonAsset(jsonPath, name);
    }

    public TextAsset LoadJsonAsset(string path, string name)
    {
        TextAsset json = null;

        var realPath = path + "/" + name;
        json = Resources.Load(realPath, typeof(TextAsset)) as TextAsset;

        if (json == null)
        {
            return null;
        }
        return json;
    }

    // Prefab
    public GameObject GetUIPrefab(string path)
    {
        return LoadPrefab(path);
    }

    public GameObject GetPrefab(string path)
    {
        var go = GameObject.Instantiate(LoadPrefab(path));
        go.name = path;
        return go;
    }

    // Prefab
    public T GetPrefab<T>(string path)
    {
        var go = GetPrefab(path);
        return go.GetComponent<T>();
    }

    public GameObject LoadPrefab(string loadPath)
    {
        GameObject prefab = null;

        prefab = Resources.Load(loadPath, typeof(GameObject)) as GameObject;

        if (prefab == null)
        {
            return null;
        }
        return prefab;
    }

    public GameObject CreatePrefabInEditor(string path)
    {
#if UNITY_EDITOR
        string[] realPath = path.Split(new char[] { '/' });
        string name = realPath[realPath.Length - 1];

        var root = GameObject.Find("UIRoot");
        var uiCamera = GameObject.Find("UICamera");
        Transform parent;
        if (root != null && uiCamera == null)
        {
            parent = root.transform;
        }
        else
        {
            parent = GameObject.Find("UICanvas").transform.Find("AboveUICanvas");
        }

        var target = parent.Find(name);
        if (target == null)
        {
            return null;
        }
        else
        {
            return target.gameObject;
        }
#endif
        return null;
    }


    //音频处理------------------------------------

    public AudioClip GetAudioClip(string audioName)
    {
        return LoadAudioClip(audioPath, audioName);
    }

    public AudioClip LoadAudioClip(string path, string audioName)
    {
        string realPath = path + "/" + audioName;

        AudioClip audioClip = Resources.Load(realPath, typeof(AudioClip)) as AudioClip;

        if (audioClip == null)
        {
            return null;
        }
        else
            return audioClip;
    }

    /// <summary>
    /// SEを取得する
    /// </summary>
    /// <returns></returns>
    public AudioClip GetAudioSE(string audioName)
    {
        if (mAssetbundleVoiceSE == null)
        {
            mAssetbundleVoiceSE = AssetManager.GetAssetBundleFromLocal("voice_se.assetbundle");
        }

        if(mAssetbundleVoiceSE == null)
        {
            return null;
        }

        var audioClip = mAssetbundleVoiceSE.LoadAsset<AudioClip>(audioName);

        return audioClip;
    }

    /// <summary>
    /// BGMを取得する
    /// </summary>
    /// <returns></returns>
    public AudioClip GetAudioBGM(string audioName)
    {
        if (mAssetbundleVoiceBGM == null)
        {
            mAssetbundleVoiceBGM = AssetManager.GetAssetBundleFromLocal("voice_bgm.assetbundle");
        }

        if (mAssetbundleVoiceBGM == null)
        {
            //ダウンロード画面は例外
            Scene mScene = SceneManager.GetActiveScene();
            if (audioName == SoundBGM.BGM01.ToString() && mScene.name == "Download")
            {
                return GetAudioClip(SoundBGM.BGM01.ToString());
            }
            return null;
        }

        var audioClip = mAssetbundleVoiceBGM.LoadAsset<AudioClip>(audioName);

        return audioClip;
    }

    /// <summary>
    /// キャラボイス(まだ使えません)
    /// </summary>
    /// <returns></returns>
    /// 
    public AudioClip GetCharacterVoice(string name)
    {
        return null;
    }

    /// <summary>
    /// キャラボイスを取得する
    /// </summary>
    /// <param name="voiceCSV">voice_gacha_m.csv または　voice_m.csvから取得したキャラボイスデータ</param>
    /// <returns></returns>
    public AudioClip GetCharacterVoice(MVoiceCSVStructure voiceCSV)
    {
        return AssetManager.GetAssetFromLocal<AudioClip>(voiceCSV.assetbundle_name, voiceCSV.file_name);
    }

    /// <summary>
    /// キャラボイスを取得する
    /// </summary>
    /// <param name="voiceId">ボイスID</param>
    /// <returns></returns>
    public AudioClip GetCharacterVoice(int voiceId)
    {
        if (CSVManager.Ins.VoiceDic.ContainsKey(voiceId))
        {
            var voiceCSV = CSVManager.Ins.VoiceDic[voiceId];
            return GetCharacterVoice(voiceCSV);
        }
        return null;
    }

    /// <summary>
    /// キャラボイスの長さを取得する
    /// </summary>
    /// <returns></returns>
    /// 
    public float GetCharacterVoiceLength(int voiceId)
    {
        AudioClip clip = GetCharacterVoice(voiceId);
        if(clip != null)
        {
            return clip.length;
        }
        return 0f;
    }

    // Sprite
    public Sprite GetSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    //Sprite
    private Sprite loadSprite(string spriteName)
    {
        return Resources.Load<GameObject>("Sprite/" + spriteName).GetComponent<SpriteRenderer>().sprite;
    }

    public UIDialog CreateCommonDialog(DialogButtonType type, string objName,
        string title, string bodyText,
        Action OkCallback = null, Action NoCallback = null,
        string ok = null, string no = null)
    {
        var d = UIManager.Instance.AddDialog<UIDialog>("Prefabs/Common/Dialog/UIDialog");
        d.transform.SetAsLastSibling();
        d.Init(type, objName, title, bodyText, OkCallback, NoCallback, ok, no);

        return d;
    }

    /// <summary>
    /// キャラアイコンを取得する
    /// </summary>
    /// <param name="charaId">キャラID</param>
    /// <returns>キャラアイコン</returns>
    public Sprite GetCharacterIconById(int charaId)
    {
        MCharacterCSVStructure characterData = CSVManager.Ins.GetCharacter(charaId);
        if (characterData != null)
        {
            return AssetManager.GetAssetFromLocal<Sprite>("icon_chara.assetbundle", characterData.icon_name);
        }
        return null;
    }

    /// <summary>
    /// キャラ選択用アイコンを取得する
    /// </summary>
    /// <param name="charaId">キャラID</param>
    /// <returns>キャラアイコン</returns>
    public Sprite GetCharacterSelectIconById(int charaId)
    {
        MCharacterCSVStructure characterData = CSVManager.Ins.GetCharacter(charaId);
        if (characterData != null)
        {
            return AssetManager.GetAssetFromLocal<Sprite>("icon_charaselect.assetbundle", characterData.icon_select_name);
        }
        return null;
    }

    /// <summary>
    /// キャラ選択画面用のイラストを取得する
    /// </summary>
    /// <param name="charaId"></param>
    /// <returns></returns>
    public Sprite GetIllustrationCharacterSelect(int charaId)
    {
        MCharacterCSVStructure characterData = CSVManager.Ins.GetCharacter(charaId);
        if (characterData != null)
        {
            return AssetManager.GetAssetFromLocal<Sprite>("illustration_charaselect.assetbundle", characterData.base_select_name);            
        }
        return null;
    }

    /// <summary>
    /// ガチャ結果画面用のイラストを取得する
    /// </summary>
    /// <param name="charaId"></param>
    /// <returns></returns>
    public Texture2D GetIllustrationCharacterGacha(int charaId)
    {
        return AssetManager.GetAssetFromLocal<Texture2D>("illustration_gacha.assetbundle", "character_gacha_" + charaId.ToString());
    }

    /// <summary>
    /// ガチャ結果画面のテキスト部分を取得する
    /// </summary>
    /// <param name="charaId"></param>
    /// <returns></returns>
    public Texture2D GetIllustrationCharacterGachaText(int charaId)
    {
        return AssetManager.GetAssetFromLocal<Texture2D>("illustration_gacha_text.assetbundle", "character_gacha_text_" + charaId.ToString());
    }

    void SetCharacter(int charaId, GameObject go)
    {
        go.transform.localScale = Vector3.one * 10f;
        go.transform.localEulerAngles = Vector3.zero;

        float posY;
        if (charaId == 1 || charaId == 3 || charaId == 5)
        {
            posY = -2.3f;
        }
        else if (charaId == 2)
        {
            posY = -2f;
        }
        else if (charaId == 4)
        {
            posY = -2.6f;
        }
        else if (charaId == 6 || charaId == 8)
        {
            posY = -2.5f;
        }
        else if (charaId == 9 || charaId == 10)
        {
            posY = -2.8f;
        }
        else if (charaId == 7)
        {
            posY = -3.1f;
        }
        else
        {
            posY = -1f;
        }
        if (go && posY != -1f)
        {
            go.transform.localPosition = new Vector3(0, posY, 90);
        }
    }

    public void SetCharacterPositionAndScale(GameObject go, int m_character_id, string panel_name)
    {
        MCharacterPositionCSVStructure m_character_position =
            CSVManager.Ins.CharacterPositionList
                .Find(
                    (m_character_position_item) =>
                    {
                        return m_character_position_item.m_character_id == m_character_id &&
                                m_character_position_item.panel_name == panel_name;
                    }
                );

        if(m_character_position == null)
        {
            m_character_position = CSVManager.Ins.CharacterPositionList[0];
        }

        go.transform.localPosition = new Vector3(m_character_position.offset_x, m_character_position.offset_y, 90);
        go.transform.localScale = Vector3.one * m_character_position.scale;
        go.transform.localEulerAngles = Vector3.zero;
    }


    public GameObject SetCurrentCharacter(int charaId, string panel_name)
    {

        //背景差し替え
        Transform BG = GameObject.Find("UI Root").transform.Find("Canvas/BG");
        if (BG != null)
        {
            Image BGI = BG.GetComponent<Image>();
            BGI.sprite = GetCharacterBack(charaId);
        }
        if(currentCharacterId == charaId && currentCharacter != null)
        {
            return currentCharacter;
        }
        Transform characterBase = GameObject.FindGameObjectWithTag("Live2dRoot").transform;
        var currentCharacterTemp = GameObject.Instantiate(GetCharacterPrefabById(charaId), characterBase);

        SetCharacterPositionAndScale(currentCharacterTemp, charaId, panel_name);

        if (currentCharacter != null)
        {
            GameObject.Destroy(currentCharacter);
        }

        if(currentCharacterId != -1 && currentCharacterId != charaId)
        {
            MCharacterCSVStructure ch = CSVManager.Ins.GetCharacter(currentCharacterId);
            if (ch != null)
            {
                AssetManager.UnloadAssetbundle(ch.resource_name, true);
            }
        }

        if (currentCharacterTemp.GetComponent<AnimController>() == null)
        {
            currentCharacterTemp.AddComponent<AnimController>();
        }

        if (currentCharacterTemp.GetComponent<Live2D.Cubism.Rendering.CubismRenderController>() != null)
        {
            currentCharacterTemp.GetComponent<Live2D.Cubism.Rendering.CubismRenderController>().SortingOrder = -5;
        }

        currentCharacter = currentCharacterTemp;
        currentCharacterId = charaId;
        
        
            
        return currentCharacter;
    }
    public GameObject GetCharacterPrefab(int charaId, int sortLayer = 1)
    {
        Transform characterBase = GameObject.FindGameObjectWithTag("Live2dRoot").transform;
        GameObject characterTemp = GameObject.Instantiate(GetCharacterPrefabById(charaId), characterBase);

        SetCharacter(charaId, characterTemp);

        if (characterTemp.GetComponent<AnimController>() == null)
        {
            characterTemp.AddComponent<AnimController>();
        }
        if (characterTemp.GetComponent<Live2D.Cubism.Rendering.CubismRenderController>() != null)
        {
            characterTemp.GetComponent<Live2D.Cubism.Rendering.CubismRenderController>().SortingOrder = sortLayer;
        }

        return characterTemp;
    }


    /// <summary>
    /// キャラprefabを取得する
    /// </summary>
    /// <param name="charaId">キャラID</param>
    /// <returns>キャラprefab</returns>
    public GameObject GetCharacterPrefabById(int charaId)
    {
        MCharacterCSVStructure characterData = CSVManager.Ins.GetCharacter(charaId);
        if (characterData != null)
        {
            GameObject[] gos = AssetManager.GetAssetsFromLocal<GameObject>(characterData.resource_name);
            if (gos != null && gos.Length > 0)
            {
                return gos[0];
            }
        }
        return null;
    }

    public Sprite GetABSprite(string assetBundleName, string assetName)
    {
        return AssetManager.GetAssetFromLocal<Sprite>(assetBundleName, assetName);
    }

    public Sprite GetGachaBanner(int gachaId)
    {
        return AssetManager.GetAssetFromLocal<Sprite>("gacha_" + gachaId + ".assetbundle", "banner_gacha_banner");
    }

    public Sprite GetGachaDetail(int gachaId)
    {
        return AssetManager.GetAssetFromLocal<Sprite>("gacha_" + gachaId + ".assetbundle", "banner_gacha_banner_large");
    }

    /// <summary>
    /// キャラ背景を取得する
    /// </summary>
    /// <param name="charaId"></param>
    /// <returns></returns>
    public Sprite GetCharacterBack(int charaId)
    {
        MCharacterCSVStructure characterData = CSVManager.Ins.GetCharacter(charaId);
        if (characterData != null)
        {
            return AssetManager.GetAssetFromLocal<Sprite>("sprite_character_bg.assetbundle", characterData.bg_image_resource_name.Trim());
        }
        return null;
    }

    /// <summary>
    /// ボイス交換アイテムのバナーを取得する
    /// </summary>
    /// <param name="abName">アセットバンドル名</param>
    /// <param name="imgName">アセット名</param>
    /// <returns></returns>
    public Sprite GetVoiceExchangeBanner(string abName, string imgName)
    {
        return AssetManager.GetAssetFromLocal<Sprite>(abName, imgName);
    }

    /// <summary>
    /// リソース名指定で引っ張ってくる
    /// </summary>
    /// <param name="csvName"></param>
    /// <returns></returns>
    public byte[] GetCSV(string csvName)
    {
        SoCsv csvObj = AssetManager.GetAssetFromLocal<SoCsv>("csv", csvName);
        return csvObj.Content;
    }
}
