/*
 * Manages three child AudioSources: looping background music, one-shot effects and character voice
 * lines. Each slider value from 0 to 1 is saved in PlayerPrefs and multiplied by a per-channel
 * scale before it reaches the source. PlayBGM stores the requested name, then a coroutine fades
 * the old track out and the new one in. Voice calls look up clip, line and motion in CSV data,
 * then either hand everything to the current AnimController or play the clip directly and show the
 * line on the first open panel that can display it. PlayMultipleVoice fills five parallel lists,
 * then a coroutine plays them one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class SoundManager : MonoBehaviour
{
     /// <summary>
     /// Assigned in Awake, so Instance is null until this component has woken; if a second manager
     /// wakes, it replaces the first.
     /// </summary>
     private static SoundManager _instance;
    /// <summary>
    /// BGMソース
    /// </summary>
    [HideInInspector]
    public AudioSource bgmSource;

    /// <summary>
    /// The saved slider value is multiplied by this to get the source volume, e.g. 0.6 saved gives
    /// 0.6 * 0.16 = 0.096.
    /// </summary>
    public const float bgmSourceScale = 0.16f;

    /// <summary>
    /// SEソース
    /// </summary>
    [HideInInspector]
    public AudioSource seSource;

    /// <summary>
    /// With the default slider of 0.6 this gives an SE source volume of 0.048.
    /// </summary>
    public const float seSourceScale = 0.08f;

    /// <summary>
    /// 音声ソース
    /// </summary>
    [HideInInspector]
    public AudioSource voiceSource;

    /// <summary>
    /// Also used in Awake as the voice source's spatialBlend, which the direct play path later
    /// resets to 0.
    /// </summary>
    public const float voiceSourceScale = 1f;

    /// <summary>
    /// デフォルト音声ソース
    /// </summary>
    [HideInInspector]
    public const float defaultAudioSourceScale = 0.6f;
        
    /// <summary>
    /// These keys are also the names of the child objects that Awake looks up for each AudioSource,
    /// so renaming one breaks both.
    /// </summary>
    public const string BGM_PLAYERPREFS = "bgm";
    public const string SE_PLAYERPREFS = "se";
    public const string VOICE_PLAYERPREFS = "voice";

    /// <summary>
    /// 現在のBGMのオーディオクリップ
    /// </summary>
    private AudioClip nowAudioClip;

    /// <summary>
    /// BGMの最大音量
    /// </summary>
    private float maxBgmVolume = 1f;

    /// <summary>
    /// Five parallel lists filled by PlayMultipleVoice: entry i of each list describes the same
    /// voice line, so they must always grow together.
    /// </summary>
    private List<AudioClip> clips = new List<AudioClip>();
    private List<float> clipPans = new List<float>();
    private List<string> serifList = new List<string>();
    private List<string> motionStrs = new List<string>();
    private List<int> characterIds = new List<int>();

    public static SoundManager Instance{ get { return _instance; } }

    // 再生が保留されている音
    private string audioBGMName;

    /// <summary>
    /// PlayerPrefs.GetFloat returns 0 for a missing key; after Awake the key always exists because
    /// SetVolumeFromLocal writes a default.
    /// </summary>
    public float GetRelativeBGMVolume()
    {
        return PlayerPrefs.GetFloat(BGM_PLAYERPREFS);
    }

    public float GetRelativeSEVolume()
    {
        return PlayerPrefs.GetFloat(SE_PLAYERPREFS);
    }

    public float GetRelativeVoiceVolume()
    {
        return PlayerPrefs.GetFloat(VOICE_PLAYERPREFS);
    }


    public void SetRelativeBGMVolume( float volume )
    {
        // Out-of-range input is clamped before it is saved, e.g. 1.5 is stored as 1 and sets the
        // source to 0.16.
        volume = Mathf.Clamp( volume, 0f, 1f );
        bgmSource.volume = volume * bgmSourceScale;
        PlayerPrefs.SetFloat( BGM_PLAYERPREFS, volume );
        PlayerPrefs.Save();
    }

    public void SetRelativeSEVolume(float volume)
    {
        volume = Mathf.Clamp(volume, 0f, 1f);
        seSource.volume = volume * seSourceScale;
        PlayerPrefs.SetFloat(SE_PLAYERPREFS, volume);
        PlayerPrefs.Save();
    }

    public void SetRelativeVoiceVolume(float volume)
    {
        volume = Mathf.Clamp( volume, 0f, 1f );
        // Never lets the voice source fall below 0.01, even when the saved value is 0.
        voiceSource.volume = Mathf.Max(0.01f, volume * voiceSourceScale);
        PlayerPrefs.SetFloat( VOICE_PLAYERPREFS, volume );
        PlayerPrefs.Save();
    }

    void Awake()
    {
        _instance = this;

        // Requires children named "bgm", "se" and "voice", each with an AudioSource; a missing
        // child throws here.
        bgmSource = this.transform.Find(BGM_PLAYERPREFS).GetComponent<AudioSource>();
        seSource = this.transform.Find(SE_PLAYERPREFS).GetComponent<AudioSource>();
        voiceSource = this.transform.Find(VOICE_PLAYERPREFS).GetComponent<AudioSource>();

        // 初期値を設定.
        bgmSource.playOnAwake = false;
        // Music starts silent, so the first fade-in always ramps up from zero.
        bgmSource.volume = 0f;
        bgmSource.loop = true;
        bgmSource.spatialBlend = 0f;
        seSource.playOnAwake = false;
        seSource.loop = false;
        seSource.spatialBlend = 0f;
        voiceSource.playOnAwake = false;
        voiceSource.loop = false;
        voiceSource.spatialBlend = voiceSourceScale;

        // Must run after the sources are found, because the setters write straight to them.
        SetVolumeFromLocal();
    }

    /// <summary>
    /// A key that has never been saved is seeded with 0.6 before being applied, so a fresh install
    /// starts every channel at 60 percent.
    /// </summary>
    public void SetVolumeFromLocal()
    {
        if(PlayerPrefs.HasKey(VOICE_PLAYERPREFS) == false)
        {
            PlayerPrefs.SetFloat( VOICE_PLAYERPREFS, defaultAudioSourceScale );
			PlayerPrefs.Save();
        }
        SetRelativeVoiceVolume( PlayerPrefs.GetFloat(VOICE_PLAYERPREFS) );

        if(PlayerPrefs.HasKey(SE_PLAYERPREFS) == false)
        {
            PlayerPrefs.SetFloat( SE_PLAYERPREFS, defaultAudioSourceScale );
            PlayerPrefs.Save();
        }
        SetRelativeSEVolume( PlayerPrefs.GetFloat(SE_PLAYERPREFS) );

        if(PlayerPrefs.HasKey(BGM_PLAYERPREFS) == false)
        {
            PlayerPrefs.SetFloat( BGM_PLAYERPREFS, defaultAudioSourceScale );
			PlayerPrefs.Save();
        }
        SetRelativeBGMVolume( PlayerPrefs.GetFloat(BGM_PLAYERPREFS) );
    }

    /// <summary>
    /// BGM再生
    /// </summary>
    /// <param name="name">Name.</param>
    public void PlayBGM(string name)
    {
        // The name is read at the coroutine's first step, which runs inside StartCoroutine before
        // any yield, so a later call cannot change it for this one.
        audioBGMName = name;
        StartCoroutine(DoPlay());
    }

    /// <summary>
    /// BGMの再生処理
    /// </summary>
    IEnumerator DoPlay()
    {
        float fadeOut = 1.0f;
        float fadeIn = 1.0f;
        // Left at 0, so the wait after the fade-out never runs.
        float delay = 0f;

        AudioClip audioClip = null;

        audioClip = ResourcesManager.Ins.GetAudioBGM(audioBGMName);

        // 同じBGMの場合は終了.
        if (this.bgmSource.isPlaying && this.bgmSource.clip == audioClip)
        {
            // The requested track is already playing, so nothing restarts.
            yield return 0;
            yield break;
        }

        var fadeOutStartTimer = Time.time;
        // Skipped on the very first track, so it fades in without a fade-out first.
        if (this.nowAudioClip != null)
        {
            yield return StartCoroutine(StartFadeOut(fadeOut));
        }

        var fadeOutEndTimer = Time.time - fadeOutStartTimer;
        if (delay > fadeOutEndTimer)
        {
            yield return new WaitForSeconds(delay - fadeOutEndTimer);
        }

        // The clip is swapped only after the fade-out has brought the volume to 0.
        this.bgmSource.clip = audioClip;
        this.nowAudioClip = audioClip;

        this.bgmSource.Play();
        yield return StartCoroutine(StartFadeIn(fadeIn));
    }

    /// <summary>
    /// フェードアウト処理
    /// </summary>
    /// <param name="fadeOut">フェードアウトにかかる時間.</param>
    IEnumerator StartFadeOut(float fadeOut)
    {
        float timer = 0f;
        // Lerps from the saved level to 0 over fadeOut seconds, one step per frame; at timer 0.5
        // of 1 with 0.6 saved the volume is 0.048.
        while (timer <= fadeOut)
        {
            // The first pass only advances the timer, so the volume is first lowered on the next
            // frame.
            if (timer != 0f)
            {
                if (PlayerPrefs.HasKey(BGM_PLAYERPREFS))
                {
                    bgmSource.volume = Mathf.Lerp(PlayerPrefs.GetFloat(BGM_PLAYERPREFS) * bgmSourceScale, 0f, timer / fadeOut);
                }
                else
                {
                    bgmSource.volume = Mathf.Lerp(bgmSourceScale, 0f, timer / fadeOut);
                }
            }

            timer += Time.deltaTime;
            yield return 1;
        }
        // Forces exact silence, since the last lerp step may stop short of 0.
        bgmSource.volume = 0f;
    }

    /// <summary>
    /// フェードイン処理
    /// </summary>
    /// <param name="fadeIn">フェードインにかかる時間.</param>
    IEnumerator StartFadeIn(float fadeIn)
    {
        float timer = 0f;
        // Mirror of the fade-out, ramping from 0 up to the saved level times bgmSourceScale.
        while (timer <= fadeIn)
        {
            if (timer != 0f)
            {
                if (PlayerPrefs.HasKey(BGM_PLAYERPREFS))
                {
                    bgmSource.volume = Mathf.Lerp(0f,  PlayerPrefs.GetFloat(BGM_PLAYERPREFS) * bgmSourceScale, timer / fadeIn);
                }
                else
                {
                    bgmSource.volume = Mathf.Lerp(0f, maxBgmVolume * bgmSourceScale, timer / fadeIn);
                }
            }
            timer += Time.deltaTime;
            yield return 1;
        }
        if (PlayerPrefs.HasKey(BGM_PLAYERPREFS))
        {
            // Leaves the source at the saved target and stores that target in maxBgmVolume.
            bgmSource.volume = maxBgmVolume = PlayerPrefs.GetFloat(BGM_PLAYERPREFS) * bgmSourceScale;
        }
        else
        {
            bgmSource.volume = maxBgmVolume * bgmSourceScale;
        }
    }

    /// <summary>
    /// SE再生
    /// </summary>
    /// <param name="audioName">Audio name.</param>
    public void PlaySE(string audioName)
    {
        AudioClip se = ResourcesManager.Ins.GetAudioSE( audioName );
        // An unknown name plays nothing and raises no error.
        if (se == null)
        {
            return;
        }

        // PlayOneShot layers effects, so rapid calls overlap instead of cutting each other off.
        seSource.PlayOneShot(se);
    }

    /// <summary>
    /// キャラボイス再生
    /// </summary>
    /// <param name="charaId"></param>
    /// <param name="serif"></param>
    /// <param name="motion"></param>
    /// <param name="clip"></param>
    public void PlayVoiceSource(int charaId, string serif, string motion, AudioClip clip, UnityAction onComplete = null, float pan = 0.0f, bool isOneShot = false, bool hasAnim = true, bool isImm = false, bool hasSerif = true)
    {
        //セリフアニメーション再生
        AnimController animController = AnimController.GetCurrent();
        // With an AnimController present it receives the clip, line and onComplete; otherwise the
        // clip plays and the line shows here, and onComplete runs when the clip has played.
        if (hasAnim && animController != null)
        {
            animController.PlayAnimation(clip, motion, charaId, serif, onComplete, pan, isOneShot, isImm);
        }
        else
        {
            PlayVoiceSource(clip, pan, isOneShot);
            if (hasSerif)
            {
                SerifViewerSwitch(charaId, serif);
                Debug.Log(serif);
            }
            if (onComplete != null)
            {
                StartCoroutine(_VoiceComplete(clip.length, onComplete));
            }
        }
    }

    IEnumerator _VoiceComplete(float length, UnityAction onComplete)
    {
        yield return new WaitForSeconds(length);
        onComplete();
    }

    /// <summary>
    /// Checks panels in a fixed priority order and shows the line on the first one found, returning
    /// its SerifAnimations when it has one.
    /// </summary>
    public SerifAnimations SerifViewerSwitch(int charaId, string serif)
    {
        UIGiftPanel uIGiftPanel = UIManager.Instance.GetUIPanel(UIPanelType.UIGiftPanel) as UIGiftPanel;
        if (uIGiftPanel != null)
        {
            uIGiftPanel.SerifViewer.ShowSerif(charaId, serif);
            return uIGiftPanel.SerifViewer;
        }
        UIVoiceEditingAddPanel uIVoiceEditingAddPanel = UIManager.Instance.GetUIPanel(UIPanelType.UIVoiceEditingAddPanel) as UIVoiceEditingAddPanel;
        if (uIVoiceEditingAddPanel != null)
        {
            uIVoiceEditingAddPanel.SerifViewer.ShowSerif(charaId, serif);
            return uIVoiceEditingAddPanel.SerifViewer;
        }
        UIVoiceEditingPanel uIVoiceEditingPanel = UIManager.Instance.GetUIPanel(UIPanelType.UIVoiceEditingPanel) as UIVoiceEditingPanel;
        if (uIVoiceEditingPanel != null)
        {
            uIVoiceEditingPanel.SerifViewer.ShowSerif(charaId, serif);
            return uIVoiceEditingPanel.SerifViewer;
        }
        UICardCollagePanel uICardCollagePanel = UIManager.Instance.GetUIPanel(UIPanelType.UICardCollagePanel) as UICardCollagePanel;
        if (uICardCollagePanel != null)
        {
            uICardCollagePanel.SerifViewer.ShowSerif(charaId, serif);
            return uICardCollagePanel.SerifViewer;
        }
        UIGachaResultPanel uIGachaResultPanel = UIManager.Instance.GetUIPanel(UIPanelType.UIGachaResultPanel) as UIGachaResultPanel;
        // While the gacha result panel is open no line is shown on any panel.
        if (uIGachaResultPanel != null)
        {
            return null;
        }

        UISpeakingPanel uiSpeakingPanel = UIManager.Instance.GetUIPanel(UIPanelType.UISpeakingPanel) as UISpeakingPanel;
        // The speaking panel counts only when it is active in the hierarchy; the panels before it
        // need only be returned.
        if (uiSpeakingPanel != null && uiSpeakingPanel.gameObject.activeInHierarchy)
        {
            uiSpeakingPanel.SerifViewer.ShowSerif(charaId, serif);
            return uiSpeakingPanel.SerifViewer;
        }

        UIHomePanel uiHomePanel = UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel) as UIHomePanel;
        if (uiHomePanel != null)
        {
            // The home panel gets the text through its own method and has no SerifAnimations to
            // return.
            uiHomePanel.SetCharaVoiceText(charaId, serif);
            return null;
        }
        return null;
    }

    /// <summary>
    /// キャラボイス再生
    /// </summary>
    /// <param name="clip"></param>
    /// <param name="pan"></param>
    public void PlayVoiceSource(AudioClip clip, float pan = 0.0f, bool isOneShot = false)
    {
        // Forces plain 2D playback, undoing the spatialBlend of 1 set in Awake.
        voiceSource.spatialBlend = 0f;

        voiceSource.panStereo = pan;
        // One-shot layers over whatever is playing; otherwise the clip replaces the current one
        // and restarts the source.
        if (isOneShot)
        {
            voiceSource.PlayOneShot(clip);
        }
        else
        {
            voiceSource.clip = clip;
            voiceSource.Play();
        }
    }

    /// <summary>
    /// 音声再生中かを返す
    /// </summary>
    /// <returns></returns>
    public bool IsVoicePlaying()
    {
        // The implicit bool check also returns false when the source has been destroyed.
        if (voiceSource && voiceSource.isPlaying)
        {
            return true;

        }
        return false;
    }

    public void StopCurrentVoice()
    {
        voiceSource.Stop();
    }

    /// <summary>
    /// 音声再生
    /// </summary>
    /// <param name="audioId"></param>
    /// <param name="onComplete"></param>
    /// <param name="isOneShot"></param> // 音声を重ねて再生する
    public float PlayVoice(int audioId, UnityAction onComplete = null, float delay = 0.0f, bool isOneShot = false, bool hasAnim = true, bool hasSerif = true)
    {
        // The voice id has to exist in the voice CSV, because its fields are read without a check.
        MVoiceCSVStructure voiceCSV = CSVManager.Ins.GetVoice(audioId);

        float pan = voiceCSV.play_position;
        AudioClip audioClip = ResourcesManager.Ins.GetCharacterVoice(voiceCSV);

        // A missing clip returns 0 and plays nothing, so the callback is never invoked.
        if (audioClip == null)
		{
            return 0.0f;
        }

        // Fallback motion name, kept when animation is off or the motion id has no entry.
        string motion = "aha";
        if (hasAnim && CSVManager.Ins.CharacterMotionDic.ContainsKey(voiceCSV.m_character_motion_id))
        {
            motion = CSVManager.Ins.CharacterMotionDic[voiceCSV.m_character_motion_id].name;
        }

        // A positive delay defers the whole call, including the line display, to a coroutine.
        if (delay > 0)
        {
            StartCoroutine(PlayVoiceDelay(voiceCSV, audioClip, motion, onComplete, pan, delay, isOneShot, hasAnim, hasSerif));
        }
        else
        {
            PlayVoiceSource(voiceCSV.m_character_id, voiceCSV.line, motion, audioClip, onComplete, pan, isOneShot, hasAnim, false, hasSerif);
        }
        

        // Lets callers schedule what comes next, e.g. a 2.5 s clip with 0.5 s delay returns 3.0.
        return audioClip.length + delay;
    }

    IEnumerator PlayVoiceDelay(MVoiceCSVStructure voiceCSV, AudioClip audioClip, string motion, UnityAction onComplete, float pan, float delay, bool isOneShot = false, bool hasAnim = true, bool hasSerif = true)
    {
        yield return new WaitForSeconds(delay);
        PlayVoiceSource(voiceCSV.m_character_id, voiceCSV.line, motion, audioClip, onComplete, pan, isOneShot, hasAnim, false, hasSerif);
    }

    /// <summary>
    /// 複数音声再生
    /// </summary>
    /// <param name="clipList"></param>
    public void PlayMultipleVoice(List<int> clipList, UnityAction<string, string> callBack = null, UnityAction Complete = null)
    {
        // A sequence still playing is stopped, so only the latest request reads the lists.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        // Earlier contents are dropped, so the lists only ever describe the latest request.
        clips.Clear();
        clipPans.Clear();
        serifList.Clear();
        motionStrs.Clear();
        characterIds.Clear();

        AudioClip audioClip;
        float pan = 0.0f;

        for (int i = 0; i < clipList.Count; ++i )
        {
            // -1 entries are skipped without adding anything.
            if (clipList[i] == -1)
            {
                continue;
            }

            string serif;
            string motionStr;
            int characterId;

            // Other negative ids refer to player voices, found by the negated id, e.g. -7 looks up
            // id 7 in the player's list.
            if (clipList[i] < 0)
			{
                // プレイヤー記念ボイス
                List<Api.PlayerPRVoice> dataList = Api.Model.GetInstance.UPDATE_INFO.player_pr_voice_list;

                // 一致するIDでリストから一つ取り出す
                Api.PlayerPRVoice data = dataList.Find(item => item.id == -clipList[i] );

				audioClip = UnpackedAssetDownloader.Ins.GetDownloadSound(data.detail.resource_code);
                pan = 0.0f;

                serif = data.detail.serif;
                motionStr = CSVManager.Ins.CharacterMotionDic[data.detail.motion_id].name; 
                characterId = data.m_character_id;
            }
            else
			{
                // キャラ音声
                audioClip = ResourcesManager.Ins.GetCharacterVoice(clipList[i]);

                pan = CSVManager.Ins.VoiceDic[clipList[i]].play_position;
                serif = CSVManager.Ins.VoiceDic[clipList[i]].line;

                int motionId = CSVManager.Ins.VoiceDic[clipList[i]].m_character_motion_id;
                motionStr = CSVManager.Ins.CharacterMotionDic[motionId].name;

                characterId = CSVManager.Ins.VoiceDic[clipList[i]].m_character_id;
            }

            // One missing clip ends the call before the coroutine starts, so none of the sequence
            // plays.
            if (audioClip == null)
            {
                return;
            }

            clipPans.Add(pan);
            serifList.Add(serif);
            clips.Add(audioClip);
            motionStrs.Add(motionStr);
            characterIds.Add(characterId);
        }
        // Stored so StopMultiSoundCoroutine can halt the sequence.
        coroutine = StartCoroutine(PlayMultipleVoice(callBack, Complete));
    }

    Coroutine coroutine;

    IEnumerator PlayMultipleVoice(UnityAction<string, string> callBack, UnityAction Complete)
    {
        bool block = false;

        // Each pass reports the line and motion through callBack before the clip starts.
        for (int i = 0; i < clips.Count; ++i)
        {
            if (callBack != null)
            {
                callBack(serifList[i], motionStrs[i]);
            }

            // Set before playing; the completion callback clears it, and the loop below waits
            // frame by frame until it does.
            block = true;
            PlayVoiceSource(
                characterIds[i],
                serifList[i],
                motionStrs[i],
                clips[i],
                () => { block = false; },
                clipPans[i],
                false,
                true,
                true,
                true
            );

            while (block == true)
            {
                yield return null;
            }
        }

        // Runs only after every queued line has finished.
        if(Complete != null)
        {
            Complete();
        }
    }

    public void StopMultiSoundCoroutine()
    {
        StopCoroutine(coroutine);
    }
}
