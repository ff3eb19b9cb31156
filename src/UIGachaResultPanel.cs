/*
 * Runs the gacha result presentation. For each drawn voice entry it plays a rarity-based "ready"
 * animation and then a card reveal. A premium character scene follows when a PR item has been
 * placed in that entry's slot. Afterwards it shows either a result list, when more than one entry
 * was drawn, or the close button. Control moves through coroutines: OnDoorOpen starts _Play, and
 * _Play starts _ShowDetail for each entry and waits while mIsDetailPlaying is true. That flag is
 * cleared by the card's button or by the premium scene's button. mSkip is shared: the skip button
 * sets it to shorten waits and animations, and the same clearing handlers reset it. OnInit hides
 * the home header and preloads voice clips; OnExit undoes these changes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Valuable.PageData;
using System.Collections;
using System.Collections.Generic;
using System;
using Api;
using CustomInput;
using System.Text.RegularExpressions;

public class UIGachaResultPanel : UIBase
{
    public Button btn_next;
    /// <summary>
    /// 演出スキップなどで使うボタン
    /// </summary>
    public Button btn_skip;
    [SerializeField] public GameObject premiumRare;
    [SerializeField] public GachaResultItemList resultItemList;
    [SerializeField] public GameObject result;
    [SerializeField] public Transform tenTimeResultTrans;
    [SerializeField] public GameObject gacha_ready3_R;
    [SerializeField] public GameObject gacha_ready3_SR;
    [SerializeField] public GameObject gacha_ready3_SSR;
    [SerializeField] public GameObject gacha_R;
    [SerializeField] public GameObject gacha_SR;
    [SerializeField] public GameObject gacha_SSR;
    [SerializeField] public GameObject book;
    [SerializeField] public Button btn_premium_gacha_back;
    [SerializeField] public GameObject ready_anim;
    [SerializeField] public GameObject result_anim;
    [SerializeField] public GameObject TenTimeGachaContainer;

    /// <summary>
    /// Animator state names for the ready animation. The prize variant is used when an SSR is shown
    /// behind a lower-rarity ready animation.
    /// </summary>
    private const string READY_3 = "gacha_ready3";
    private const string READY_3_PRIZE = "gacha_ready3_prize";
    /// <summary>
    /// Percentage chance, out of 0–99, that an SSR draw gets the disguised prize ready animation.
    /// </summary>
    private const int PRIZE_PERCENT = 40;

    /// <summary>
    /// Voice id to preloaded clip, filled in OnInit and read by PlayCurrentVoiceModel.
    /// </summary>
    Dictionary<int, AudioClip> mPreparedAudioDic;
    Coroutine mCurrentDetail;
    /// <summary>
    /// While true, _Play stays on the current entry. The button handlers set it false to move on.
    /// </summary>
    bool mIsDetailPlaying;

    /// <summary>
    /// One slot per voice entry, holding a PR item or null. _Play fills it and the button handlers
    /// read it through mPrIndex.
    /// </summary>
    List<PlayerPRVoice> mPrList;

    /// <summary>
    /// The entry currently being shown. PlayCurrentVoiceModel clears it, so its clip plays at most
    /// once.
    /// </summary>
    PlayerVoiceModel mCurrentVoiceModel;

    bool mSkip;

    GameObject mCurrentDetailObj;


    float normalDelay = 7.0f;
    float upgradeDelay = 14.0f;
    protected override void OnInit(params object[] args)
    {
        UIHomePanel panel = UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel) as UIHomePanel;
        resultItemList.panel = this;
        panel.menuHead.GetComponent<CanvasGroup>().blocksRaycasts = false;
        panel.menuHead.GetComponent<CanvasGroup>().alpha = 0;
        btn_next.gameObject.SetActive(true);
        // Widens the main camera for the gacha scene. OnExit sets it back to 5.
        Camera.main.orthographicSize = 10.0f;
        premiumRare.SetActive(false);
        // Skipping stops the voice now playing, marks the skip for the coroutines, and plays the
        // current entry's prepared clip.
        btn_skip.onClick.AddListener(() =>
           {
               SoundManager.Instance.StopCurrentVoice();
               mSkip = true;

               PlayCurrentVoiceModel();
           });
        btn_skip.gameObject.SetActive(false);

        // Next starts the BGM and replays the door animation from the start, and disables itself
        // against repeat clicks. With no voices and no PR items the panel closes at once.
        btn_next.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayBGM(SoundBGM.BGM03.ToString());
            btn_next.enabled = false;
            ready_anim.GetComponent<Animator>().Play("gacha_ready2", 0, 0);
            if (Model.GetInstance.API_INFO.player_voice_list.Count == 0 && Model.GetInstance.API_INFO.player_pr_item_list.Count == 0)
            {
                UIManager.Instance.HidePanel();
            }
        });

        // Gives each animation callback component a reference to this panel so animation events
        // can reach it.
        var cbs = GetComponentsInChildren<GachaAnimCallback>();
        for (int i = 0; i < cbs.Length; i++)
        {
            cbs[i].panel = this;
        }

        //SE
        SoundManager.Instance.PlaySE(SoundSE.SE06.ToString());
        mPreparedAudioDic = new Dictionary<int, AudioClip>();
        // Preloads one clip per distinct voice id. Entries whose voice data is not found get no
        // clip, and duplicate ids are added only once.
        for (int i = 0; i < Model.GetInstance.API_INFO.player_voice_list.Count; i++)
        {
            var data = SingleMonoBehaviour<CSVManager>.Ins.GetVoice(Model.GetInstance.API_INFO.player_voice_list[i].m_voice_id);
            if (data != null)
            {
                var clip = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterVoice(data);
                if (!mPreparedAudioDic.ContainsKey(data.id))
                {
                    mPreparedAudioDic.Add(data.id, clip);
                }
            }
        }
    }

    /// <summary>
    /// ドアが開いたら
    /// </summary>
    public void OnDoorOpen()
    {
        // Started by name so ShowResultList can stop it with StopCoroutine("_Play").
        StartCoroutine("_Play");
    }

    int mPrIndex;
    /// <summary>
    /// Waits the given time, then acts like the card button: it opens the premium scene when the
    /// current slot has a PR item, otherwise it ends the detail. Then it advances mPrIndex and
    /// disables the card's button.
    /// </summary>
    IEnumerator DelayModelVoice(float delay)
    {
        yield return new WaitForSeconds(delay);

        var btn = mCurrentDetailObj.GetComponentInChildren<Button>(true);

        if (mPrList[mPrIndex] != null)
        {
            ShowBook(mPrList[mPrIndex].m_character_id, mCurrentDetailObj);

            btn_skip.gameObject.SetActive(false);
        }
        else
        {
            mSkip = false;
            mIsDetailPlaying = false;
        }

        mPrIndex++;
        btn.enabled = false;
    }

    /// <summary>
    /// 演出スキップした時とかに現在再生してるボイスモデルを再生する
    /// </summary>
    public void PlayCurrentVoiceModel()
    {
        if (mCurrentVoiceModel != null)
        {
            var clip = mPreparedAudioDic[mCurrentVoiceModel.m_voice_id];
            if (clip != null)
            {
                SoundManager.Instance.PlayVoiceSource(clip);
            }
            mCurrentVoiceModel = null;
        }
    }

    /// <summary>
    /// Finds the character of the current entry's voice, then plays that character's voice for the
    /// given condition, if one exists.
    /// </summary>
    public void PlayVoiceByCondition(int conditionId)
    {
        if (mCurrentVoiceModel != null)
        {
            var voiceData = SingleMonoBehaviour<CSVManager>.Ins.GetVoice(mCurrentVoiceModel.m_voice_id);
            if (voiceData != null)
            {
                var id = voiceData.m_character_id;
                var characterGachaVoice = SingleMonoBehaviour<CSVManager>.Ins.GetVoiceByCondition(id, conditionId);
                if (characterGachaVoice != null)
                {
                    SoundManager.Instance.PlayVoice(characterGachaVoice.id);
                }
            }
        }
    }

    IEnumerator _Play()
    {
        btn_skip.gameObject.SetActive(true);
        mPrList = new List<PlayerPRVoice>();
        var ids = new List<int>();
        // Starts with every slot null and a pool of all slot indices.
        for (int i = 0; i < Model.GetInstance.API_INFO.player_voice_list.Count; i++)
        {
            ids.Add(i);
            mPrList.Add(null);
        }
        // Each PR item goes into a distinct random slot. Example: 10 voices and 3 PR items put
        // items 0–2 into three different random slots; the other 7 stay null. PR items beyond the
        // number of voices are dropped by the Min.
        var count = Mathf.Min(Model.GetInstance.API_INFO.player_pr_item_list.Count, Model.GetInstance.API_INFO.player_voice_list.Count);
        for (int i = 0; i < count; i++)
        {
            //Prを差し込みたい子供たち
            var childId = ids[UnityEngine.Random.Range(0, ids.Count)];
            ids.Remove(childId);
            mPrList[childId] = Model.GetInstance.API_INFO.player_pr_item_list[i];
        }

        for (int i = 0; i < Model.GetInstance.API_INFO.player_voice_list.Count; i++)
        {
            var voiceModel = Model.GetInstance.API_INFO.player_voice_list[i];
            mCurrentVoiceModel = voiceModel;

            gacha_R.SetActive(false);
            gacha_SR.SetActive(false);
            gacha_SSR.SetActive(false);

            premiumRare.gameObject.SetActive(false);
            // Entries whose voice id is not in VoiceDic are passed over with no animation.
            if (SingleMonoBehaviour<CSVManager>.Ins.VoiceDic.ContainsKey(voiceModel.m_voice_id))
            {
                // Hides the previous entry's objects in the container before the next ready
                // animation.
                for (int a = 0; a < TenTimeGachaContainer.transform.childCount; a++)
                {
                    TenTimeGachaContainer.transform.GetChild(a).gameObject.SetActive(false);
                }
                mIsDetailPlaying = true;
                // Lets the button handlers read this entry's PR slot.
                mPrIndex = i;
                var data = SingleMonoBehaviour<CSVManager>.Ins.VoiceDic[voiceModel.m_voice_id];

                // Rarity 0 and 1 use the R animation, 2 uses SR, and 3 uses SSR or the prize
                // variant.
                switch (data.rarity)
                {
                    case 0:
                        //R
                        mCurrentDetail = StartCoroutine(_ShowDetail(gacha_ready3_R, READY_3, data.m_character_id, voiceModel, data.rarity));
                        break;
                    case 1:
                        //R
                        mCurrentDetail = StartCoroutine(_ShowDetail(gacha_ready3_R, READY_3, data.m_character_id, voiceModel, data.rarity));
                        break;
                    case 2:
                        //SR
                        mCurrentDetail = StartCoroutine(_ShowDetail(gacha_ready3_SR, READY_3, data.m_character_id, voiceModel, data.rarity));
                        break;
                    case 3:
                        //SSR
                        bool isPrize = UnityEngine.Random.Range(0, 100) < PRIZE_PERCENT ? true : false;

                        if (isPrize)
                        {
                            int prize = UnityEngine.Random.Range(0, 2);
                            if (prize == 0)
                            {
                                mCurrentDetail = StartCoroutine(_ShowDetail(gacha_ready3_R, READY_3_PRIZE, data.m_character_id, voiceModel, data.rarity));
                            }
                            else
                            {
                                mCurrentDetail = StartCoroutine(_ShowDetail(gacha_ready3_SR, READY_3_PRIZE, data.m_character_id, voiceModel, data.rarity));
                            }
                        }
                        else
                        {
                            mCurrentDetail = StartCoroutine(_ShowDetail(gacha_ready3_SSR, READY_3, data.m_character_id, voiceModel, data.rarity));
                        }

                        break;
                }

                // Waits here until a button handler clears mIsDetailPlaying.
                while (mIsDetailPlaying)
                {
                    yield return null;
                }

                SoundManager.Instance.StopCurrentVoice();

                // Frees assets from this entry before the next one loads.
                Resources.UnloadUnusedAssets();
            }
            yield return null;
        }

        yield return null;

        btn_skip.gameObject.SetActive(false);
        // After several entries the container is destroyed and the result list shown. After a
        // single entry the close button appears, plus the gift dialog when gift items were
        // received.
        if (Model.GetInstance.API_INFO.player_voice_list.Count > 1)
        {
            UnityEngine.Object.Destroy(TenTimeGachaContainer);
            Resources.UnloadUnusedAssets();
            ShowResultList();
        }
        else
        {
            closeBtn.gameObject.SetActive(true);
            if (Model.GetInstance.API_INFO.player_gift_item_list.Count > 0)
            {
                UIManager.Instance.ShowPanel(UIPanelType.UIGachaGiftDlg);
            }
        }
    }

    IEnumerator _ShowDetail(GameObject goOriginal, string stateName, int charaId, PlayerVoiceModel voiceModel, int rarity)
    {
        // Works on a clone placed in the container, so the scene template stays untouched for
        // later entries.
        goOriginal = UnityEngine.Object.Instantiate(goOriginal, goOriginal.transform.position, goOriginal.transform.rotation, goOriginal.transform.parent);
        goOriginal.transform.SetParent(TenTimeGachaContainer.transform);
        Transform trans = goOriginal.transform.Find("offset_book/Book_shadow");
        trans.GetComponent<MeshRenderer>().enabled = false;
        // Turns off the clone's AudioListener so it is not active alongside the scene's own
        // listener.
        goOriginal.GetComponentInChildren<AudioListener>(true).enabled = false;
        btn_skip.gameObject.SetActive(true);


        var animator = goOriginal.GetComponent<Animator>();
        yield return null;
        goOriginal.SetActive(true);
        animator.Play(stateName, 0, 0);
        // Waits a frame after Play so GetCurrentAnimatorStateInfo reports the new state's length
        // rather than the previous one.
        yield return null;
        float delay = animator.GetCurrentAnimatorStateInfo(0).length;

        float t = 0f;
        // Waits the animation's length, or stops early once the skip button sets mSkip.
        while (t < delay && !mSkip)
        {
            t += Time.deltaTime;
            yield return null;
        }

        yield return null;
        ready_anim.SetActive(false);
        goOriginal.SetActive(false);
        btn_skip.gameObject.SetActive(false);
        GameObject go = null;


        switch (rarity)
        {
            case 0:
                //R
                go = ShowNormalGacha(gacha_R, "gacha_R", charaId, voiceModel);
                break;
            case 1:
                //R
                go = ShowNormalGacha(gacha_R, "gacha_R", charaId, voiceModel);
                break;
            case 2:
                //SR
                go = ShowNormalGacha(gacha_SR, "gacha_SR", charaId, voiceModel);
                break;
            case 3:
                //SSR
                go = ShowNormalGacha(gacha_SSR, "gacha_SSR", charaId, voiceModel);
                break;
        }

        mCurrentDetailObj = go;

        // When skipping, the card's button becomes usable after one frame instead of after five
        // seconds.
        if (mSkip)
        {
            yield return null;
        }
        else
        {
            yield return new WaitForSeconds(5.0f);
        }

        //PR、コレクトボタンを表示する
        var btn = go.GetComponentInChildren<Button>(true);

        if (btn != null)
        {
            // ShowNormalGacha turned raycasts off on all images, so the button's image is turned
            // back on here.
            btn.GetComponent<Image>().raycastTarget = true;
            // Each click either opens the premium scene for this entry's PR item or ends the
            // detail so _Play moves on. The button is then disabled so it only acts once.
            btn.onClick.AddListener(() =>
            {
                if (mPrList[mPrIndex] != null)
                {
                    ShowBook(mPrList[mPrIndex].m_character_id, mCurrentDetailObj);

                    btn_skip.gameObject.SetActive(false);
                }
                else
                {
                    //スキップしてた時の残骸伝説 一応再度演出側に反映
                    mSkip = false;
                    mIsDetailPlaying = false;
                }

                mPrIndex++;
                btn.enabled = false;
            });
        }
    }

    public float timer = 0f;
    public float openingTime = 2.0f;

    GameObject ShowNormalGacha(GameObject goOriginal, string stateName, int charaId, PlayerVoiceModel voiceModel)
    {
        // Removes the container's first child before adding the new card. Destroy takes effect at
        // the end of the frame.
        if (TenTimeGachaContainer.transform.childCount >= 1)
        {
            UnityEngine.Object.Destroy(TenTimeGachaContainer.transform.GetChild(0).gameObject);
        }
        var itemCardPrefab = UnityEngine.Object.Instantiate(goOriginal, TenTimeGachaContainer.transform);
        itemCardPrefab.SetActive(true);
        var animator = itemCardPrefab.GetComponent<Animator>();


        if (mSkip)
        {
            // When skipping, the reveal starts at 95% of its normalized time, so almost none of it
            // plays.
            animator.Play(stateName, -1, 0.95f);
        }
        else
        {
            animator.Play(stateName, -1, 0);
        }

        var element = itemCardPrefab.GetComponent<GachaResultPrefab>();
        // Each image's rect is sized to its texture's pixel size.
        element.img_chara.material.mainTexture = SingleMonoBehaviour<ResourcesManager>.Ins.GetIllustrationCharacterGacha(charaId);
        var width = element.img_chara.material.mainTexture.width;
        var height = element.img_chara.material.mainTexture.height;
        element.img_chara.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

        element.img_chara1.material.mainTexture = SingleMonoBehaviour<ResourcesManager>.Ins.GetIllustrationCharacterGacha(charaId);

        width = element.img_chara1.material.mainTexture.width;
        height = element.img_chara1.material.mainTexture.height;
        element.img_chara1.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

        element.img_chara_name.material.mainTexture = SingleMonoBehaviour<ResourcesManager>.Ins.GetIllustrationCharacterGachaText(charaId);
        width = element.img_chara_name.material.mainTexture.width;
        height = element.img_chara_name.material.mainTexture.height;
        element.img_chara_name.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

        //カードを持っているなら　→ ただいま何枚
        //持っていないなら 　　　　→ NEW
        int maxLength = 47;
        if (voiceModel.clips_num > 0)
        {
            element.txt_chara_card.transform.parent.parent.gameObject.SetActive(true);

            element.img_new.gameObject.SetActive(false);
            maxLength = 52;
        }
        else
        {
            element.img_new.gameObject.SetActive(true);

            element.txt_chara_card.transform.parent.parent.gameObject.SetActive(false);
        }

        var data = SingleMonoBehaviour<CSVManager>.Ins.GetVoice(voiceModel.m_voice_id);
        // Removes CRLF, CR and LF line breaks before the line is reformatted to the length limit.
        var format = Regex.Replace(data.line, @"\r\n?|\n", string.Empty);
        element.txt_serif.text =Utility.OverFormatterDetail(format,maxLength);

        var imageAllChild = itemCardPrefab.GetComponentsInChildren<Image>(true);
        // No image on the card takes pointer input until _ShowDetail turns the button's image back
        // on.
        for (int i = 0; i < imageAllChild.Length; i++)
        {
            imageAllChild[i].raycastTarget = false;
        }
        return itemCardPrefab;
    }

    void ShowBook(int charaId, GameObject go)
    {
        StartCoroutine(_ShowPremiumRare(charaId, go));
    }


    IEnumerator _ShowPremiumRare(int charaId, GameObject gacha)
    {
        premiumRare.SetActive(true);
        var btn = premiumRare.GetComponentInChildren<Button>(true);
        // Clears listeners left from an earlier entry so an old handler cannot end this detail
        // early.
        btn.onClick.RemoveAllListeners();
        var anim = premiumRare.GetComponentInChildren<Animator>(true);
        anim.Play("gacha_premiumRare", 0, 0);
        SoundManager.Instance.PlaySE(SoundSE.SE13.ToString());

        // After a second of the premium animation the card is hidden and the character model is
        // placed.
        yield return new WaitForSeconds(1.0f);
        gacha.SetActive(false);
        var go = SingleMonoBehaviour<ResourcesManager>.Ins.SetCurrentCharacter(charaId, "HOME");
        // Character ids up to 5 use one position and scale; higher ids sit lower and are scaled
        // larger.
        if (charaId <= 5)
        {
            go.transform.localPosition = new Vector3(0, -2.93f, 90);
            go.transform.localScale = Vector3.one * 12.4f;
        }
        else
        {
            go.transform.localPosition = new Vector3(0, -5.06f, 90);
            go.transform.localScale = Vector3.one * 14.5f;
        }

        GameObject cameraGo = go.transform.parent.FindChild("Camera").gameObject;
        if (cameraGo != null)
        {
            cameraGo.GetComponent<Camera>().enabled = true;
            //orthographicSizeでキャラの大きさが調節できる。
            cameraGo.GetComponent<Camera>().orthographicSize = 10f;
        }

        yield return new WaitForSeconds(4.0f);
        var voiceData = SingleMonoBehaviour<CSVManager>.Ins.GetVoiceByCondition(charaId, ConditionConstants.GACHA_PR_GET);
        if (voiceData != null)
        {
            // When a PR-get voice exists, the button only ends the detail once that voice
            // finishes, because the listener is added in the voice's completion callback.
            SoundManager.Instance.PlayVoice(voiceData.id, () =>
            {
                btn.onClick.AddListener(() =>
                {
                    mSkip = false;
                    mIsDetailPlaying = false;
                });
            }, 0, false, true, false);
        }
        else
        {
            btn.onClick.AddListener(() => { mSkip = false; mIsDetailPlaying = false; });
        }
    }



    public void ShowClose()
    {
        closeBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides every stage object and stops all coroutines, including _Play and any running detail or
    /// premium scene, before showing the result list.
    /// </summary>
    void ShowResultList()
    {
        gacha_R.SetActive(false);
        gacha_SR.SetActive(false);
        gacha_SSR.SetActive(false);
        premiumRare.gameObject.SetActive(false);
        ready_anim.SetActive(false);
        result_anim.SetActive(false);
        StopCoroutine("_Play");
        StopAllCoroutines();
        Resources.UnloadUnusedAssets();
        resultItemList.gameObject.SetActive(true);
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

    /// <summary>
    /// Restores the home header's input and visibility and the camera size 5. It also puts back the
    /// player's current character with its separate camera off, then destroys the panel and returns
    /// to the home BGM.
    /// </summary>
    protected override void OnExit()
    {
        UIHomePanel panel = UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel) as UIHomePanel;

        panel.menuHead.GetComponent<CanvasGroup>().blocksRaycasts = true;
        panel.menuHead.GetComponent<CanvasGroup>().alpha = 1;

        Camera.main.orthographicSize = 5.0f;
        var go = SingleMonoBehaviour<ResourcesManager>.Ins.SetCurrentCharacter(Model.GetInstance.UPDATE_INFO.player.current_m_character_id, "HOME");
        GameObject cameraGo = go.transform.parent.FindChild("Camera").gameObject;
        if (cameraGo != null)
        {
            cameraGo.GetComponent<Camera>().enabled = false;
        }

        DestroyThisPanel();

        SoundManager.Instance.PlayBGM(SoundBGM.BGM02.ToString());
    }
}
