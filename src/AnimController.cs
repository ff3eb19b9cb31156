/*
 * Drives a Live2D Cubism character. Awake puts raycasting on every child renderer, indexes the
 * model parameters by id, and schedules the first idle switch and blink. Update runs only on the
 * home, gift or speaking panel. There it fires the idle triggers from time to time and turns
 * presses, drags, releases and accelerometer jumps into click, swipe and shake handlers, which
 * count gestures and play random voices. PlayAnimation starts a coroutine that plays the clip's
 * _in, _act and _out states around a voice, and StopAnimationWithVoice advances its step.
 * FixedUpdate samples the voice to open the mouth, and LateUpdate writes blink and mouth values to
 * the model.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using StatusMachines;
using Live2D.Cubism.Framework.Raycasting;
using Live2D.Cubism.Samples.Raycasting;
using Live2D.Cubism.Framework;
using Live2D.Cubism.Rendering;
using Live2D.Cubism.Core;

public class AnimController : MonoBehaviour
{
    // script with the animations
    public Animator anim;

    /// <summary>
    /// Accelerometer y of the previous and current frame; Shake subtracts the two each frame and
    /// compares the difference with distance.
    /// </summary>
    private float old_y;
    private float new_y;
    private float d_y;

    /// <summary>
    /// Minimum per-frame rise in acceleration y that counts as a shake; for example, going from 0.1
    /// to 0.5 gives 0.4, which exceeds 0.3.
    /// </summary>
    public float distance = 0.3f;

    private StatusMachine mStatusMachine;
    private CubismRaycaster mCubismRaycaster;
    private RaycastHitDisplay mRaycastHitDisplay;
    private CubismEyeBlinkController mCubismEyeBlinkController;

    //タッチスクリーン有効無効
    private bool topAndBottomDeviceMaskOn = false;

    /// <summary>
    /// Screen y in pixels at or below which presses and drags are ignored, but only while
    /// topAndBottomDeviceMaskOn is true.
    /// </summary>
    float LowerTouchBoundary = 430f;

    const string IDOL_A = "idol_a";
    const string IDOL_B = "idol_b";
    /// <summary>
    /// Time.time after which CheckJumpToB fires the idle triggers again.
    /// </summary>
    private float mNextTriggerBTime;

    const string TRIGGER_B = "TriggerToB";
    const string TRIGGER_A = "TriggerToA";

    /// <summary>
    /// Bounds in seconds for the random wait between idle B switches; the idol_b clip length is
    /// added on top.
    /// </summary>
    const float MIN_TRIGGER_B_INTERVAL = 10.0f;
    const float MAX_TRIGGER_B_INTERVAL = 15.0f;
    
    /// <summary>
    /// Set once a drag passes the swipe threshold, so one gesture yields at most one swipe and no
    /// click; cleared by the next press.
    /// </summary>
    private bool mIsPointerHandled = false;
    /// <summary>
    /// Whether the press began over the character; a release only counts as a click if it did.
    /// </summary>
    private bool mIsStartAtChara = false;
    /// <summary>
    /// Unscaled time until which a release still counts as a click, set to the press time plus
    /// mClickInterval.
    /// </summary>
    private float mClickCheckTime = 0f;
    Vector2 nowFingerPos;
    Vector2 startFingerPos;

    private bool mIsPlaying = false;
    public UnityAction onAnimationComplete;

    /// <summary>
    /// Cache returned by GetCurrent when a scene search finds no controller.
    /// </summary>
    private static AnimController currentAnim;

    void Awake()
    {
        // Falls back to the Animator on this object when none was assigned in the inspector.
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }

        // The raycaster and hit display are added when missing, because the pointer handlers call
        // into RaycastHitDisplay every frame.
        mCubismRaycaster = GetComponent<CubismRaycaster>();
        if (mCubismRaycaster == null)
        {
            mCubismRaycaster = gameObject.AddComponent<CubismRaycaster>();
        }
        mRaycastHitDisplay = GetComponent<RaycastHitDisplay>();
        if (mRaycastHitDisplay == null)
        {
            mRaycastHitDisplay = gameObject.AddComponent<RaycastHitDisplay>();
        }

        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        var renderController = GetComponent<CubismRenderController>();
        mCubismEyeBlinkController = GetComponent<CubismEyeBlinkController>();
        foreach (Renderer renderer in renderers)
        {
            // Looks up each renderer's shader again by its own name and assigns it to the shared
            // material, so every object using that material sees the change.
            renderer.sharedMaterial.shader = Shader.Find(renderer.sharedMaterial.shader.name);

            // Every renderer gets a CubismRaycastable and the Live2d layer, so raycasts can hit
            // the character's meshes.
            if (renderer.GetComponent<CubismRaycastable>() == null)
            {
                renderer.gameObject.AddComponent<CubismRaycastable>();
            }
            renderer.gameObject.layer = LayerMask.NameToLayer("Live2d");
        }

        mCubismModel = GetComponent<CubismModel>();
        mParamDic = new Dictionary<string, CubismParameter>();
        // Parameters are keyed by id; Dictionary.Add throws if two parameters share an id.
        for (int i = 0; i < mCubismModel.Parameters.Length; i++)
        {
            mParamDic.Add(mCubismModel.Parameters[i].Id, mCubismModel.Parameters[i]);
        }
        // ResetTriggerBTime needs anim, which is set above, to read the idol_b clip length.
        ResetTriggerBTime();
        ResetNextBlinkTime();

        // Blinking is on when the system info blink setting is 0 and off for any other value;
        // without a model instance it keeps its default of true.
        if (Api.Model.GetInstance != null)
        {
            if (Api.Model.GetInstance.SYSTEM_INFO.blink == 0)
            {
                mIsBlink = true;
            }
            else
            {
                mIsBlink = false;
            }
        }
    }

    private void CheckJumpToB()
    {
        // Once the scheduled time passes, TriggerToB and TriggerToA are set in the same frame and
        // the Animator controller decides the transitions; the next switch is then rescheduled.
        if (mNextTriggerBTime < Time.time)
        {
            anim.SetTrigger(TRIGGER_B);
            anim.SetTrigger(TRIGGER_A);
            ResetTriggerBTime();
        }
    }
    private void ResetTriggerBTime()
    {
        // Example: a random 12 s plus an idol_b clip of 3 s schedules the next switch 15 s from
        // now; a clip that is not found adds 0.
        float interval = UnityEngine.Random.Range(MIN_TRIGGER_B_INTERVAL, MAX_TRIGGER_B_INTERVAL) + GetStateLength(GetStateFullName(IDOL_B));
        mNextTriggerBTime = Time.time + interval;
    }

    // Update is called once per frame
    void Update()
    {
        //只有当控制的活动界面也有人物信息的当前界面
        if (UIManager.Instance.currentPanel != UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel)
            && UIManager.Instance.currentPanel != UIManager.Instance.GetUIPanel(UIPanelType.UIGiftPanel)
            && UIManager.Instance.currentPanel != UIManager.Instance.GetUIPanel(UIPanelType.UISpeakingPanel)) {
            // Any other panel skips input, idle switching and shake detection for this frame.
            return;
        }
        // On the gift and speaking panels nothing runs unless a voice is playing.
        if (UIManager.Instance.currentPanel == UIManager.Instance.GetUIPanel(UIPanelType.UIGiftPanel)
            && !SoundManager.Instance.IsVoicePlaying()) {
            return;
        }
        if (UIManager.Instance.currentPanel == UIManager.Instance.GetUIPanel(UIPanelType.UISpeakingPanel)
               && !SoundManager.Instance.IsVoicePlaying())
        {
            return;
        }
        // Idle triggers are not fired while a voice animation runs.
        if (!mIsInVoiceAnimation)
        {
            CheckJumpToB();
        }
        // Order matters: the press records the start, a move may mark the gesture handled as a
        // swipe, and the release then skips the click.
        CheckPointerDown();
        // Swipes are detected only on the home panel.
        if (UIManager.Instance.currentPanel == UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel))
        {
            CheckPointerMove();
        }
        CheckPointerUp();
        // Shake detection is skipped while a popup is open in the scene.
        if (!CommonController.PopupActiveInTheScene()) {
            Shake();
        }
    }
    private void CheckPointerDown()
    {
        // Only a left mouse press or a single-finger touch beginning this frame starts a gesture.
        if (Input.GetMouseButtonDown(0)
            || (Input.touchCount == 1
            && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            if (Input.GetMouseButtonDown(0)) {
                // With the mask on, presses in the lower band are dropped and the previous gesture
                // state is left untouched.
                if (topAndBottomDeviceMaskOn) {
                    if (Input.mousePosition.y <= LowerTouchBoundary) {
                        return;
                    }
                }
                startFingerPos = Input.mousePosition;
            } else {
                if (topAndBottomDeviceMaskOn) {
                    if (Input.GetTouch(0).position.y <= LowerTouchBoundary) {
                        return;
                    }
                }
                startFingerPos = Input.GetTouch(0).position;
            }
            // Records whether the press landed on the character and opens a click window; for
            // example, a press at 5.0 s allows a release until 5.2 s.
            mIsStartAtChara = mRaycastHitDisplay.IsPointAtCharacter();
            mIsPointerHandled = false;
            mClickCheckTime = Time.unscaledTime+mClickInterval;
        }
    }
    private void CheckPointerUp()
    {
        // A release after the window, a press that started off the character, or a gesture already
        // handled as a swipe is not a click.
        if (mClickCheckTime < Time.unscaledTime)
        {
            return;
        }
        if (!mIsStartAtChara)
        {
            return;
        }
        if (mIsPointerHandled)
        {
            return;
        }

        if(Input.GetMouseButtonUp(0)
            || (Input.touchCount == 1
            && Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            Vector2 pos;
            if (Input.GetMouseButtonUp(0))
            {
                pos = Input.mousePosition;
            }
            else
            {
                pos = Input.GetTouch(0).position;
            }

            Ray ray = Camera.main.ScreenPointToRay(pos);
            RaycastHit infoUI;
            // Releases over a physics collider on the UI layer within 300 units, or over any
            // EventSystem object, are left to the UI.
            if (Physics.Raycast(ray, out infoUI, 300.0f, 1 << LayerMask.NameToLayer("UI")))
            {
                return;
            }
            
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            // A final hit test against the character decides whether the click counts.
            bool hit = mRaycastHitDisplay.DoRaycastClick();
            if (hit)
            {
                OnClickSuccess();
            }
        }
    }

    /// <summary>
    /// Shakes are ignored while a voice animation plays; otherwise the shake count is stored and a
    /// random voice from both shake conditions is played.
    /// </summary>
    private void OnShakeSuccess()
    {
        if (mIsPlaying)
        {
            return;
        }
        OnHandleSuccess("SHAKE");
        // 16:摇一摇200%剧情语音
        List<MVoiceCSVStructure> voiceList = CSVManager.Ins.GetVoicesByCondition(
            Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id, ConditionConstants.GetCurrentCharacterShakeCondition);
        List<MVoiceCSVStructure> voiceList200 = CSVManager.Ins.GetVoicesByCondition(
            Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id, ConditionConstants.CHARACTER_SHAKE);
        // The two condition lists are merged, so the random pick draws from both.
        voiceList.AddRange(voiceList200);
        if (voiceList != null && voiceList.Count > 0)
        {
            MVoiceCSVStructure voice = voiceList[UnityEngine.Random.Range(0, voiceList.Count)];
            if (voice == null)
            {
                return;
            }
            SoundManager.Instance.PlayVoice(voice.id, delegate () { }, 0.0f, false, true, true);
        }
    }
    /// <summary>
    /// Does nothing while clickable is false. On the gift or speaking panel, or while an animation
    /// plays, a click cuts the animation short, and on home it first ends the character's line.
    /// Otherwise a random tap voice plays unless a voice animation is running.
    /// </summary>
    private void OnClickSuccess()
    {
        if (!clickable)
        {
            return;
        }
        OnHandleSuccess("CLICK");
        if (UIManager.Instance.currentPanel == UIManager.Instance.GetUIPanel(UIPanelType.UIGiftPanel)) {
            StopAnimationWithVoice();
        } else if (UIManager.Instance.currentPanel == UIManager.Instance.GetUIPanel(UIPanelType.UISpeakingPanel)) {
            StopAnimationWithVoice();
        } else if (mIsPlaying) {
            UIHomePanel mUIHomePanel = UIManager.Instance.GetUIPanel(UIPanelType.UIHomePanel) as UIHomePanel;
            if (mUIHomePanel != null) {
                mUIHomePanel.CharacterSerifFinish();
            }
            StopAnimationWithVoice();
        } else {
            // 6点击人物时200%播放剧情
            var voiceList = CSVManager.Ins.GetVoicesByCondition(
                Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id, ConditionConstants.CurrentCharacterTapCondition);
            var voiceList200 = CSVManager.Ins.GetVoicesByCondition(
                Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id, ConditionConstants.CHARACTER_TAP);
            voiceList.AddRange(voiceList200);
            if (voiceList != null && voiceList.Count > 0 && !mIsInVoiceAnimation)
            {
                MVoiceCSVStructure voice = voiceList[UnityEngine.Random.Range(0, voiceList.Count)];
                if (voice == null)
                {
                    return;
                }
                SoundManager.Instance.PlayVoice(voice.id, delegate () { }, 0.0f, false, true, true);
            }
        }
    }
    /// <summary>
    /// The swipe is counted before the playing check, though OnHandleSuccess itself skips counting
    /// while playing.
    /// </summary>
    private void OnSwipeSuccess()
    {
        OnHandleSuccess("SWIPE");
        if (mIsPlaying)
        {
            return;
        }
        var voiceList = CSVManager.Ins.GetVoicesByCondition(
            Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id, ConditionConstants.CurrentCharacterSwipeCondition);
        var voiceList200 = CSVManager.Ins.GetVoicesByCondition(
            Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id, ConditionConstants.CHARACTER_SWIPE);
        voiceList.AddRange(voiceList200);
        if (voiceList != null && voiceList.Count > 0)
        {
            MVoiceCSVStructure voice = voiceList[UnityEngine.Random.Range(0, voiceList.Count)];
            if (voice == null)
            {
                return;
            }
            SoundManager.Instance.PlayVoice(voice.id, delegate () { }, 0.0f, false, true, true);
        }
    }
    /// <summary>
    /// Increments a per-gesture counter in PlayerPrefs, first clamping a negative stored value to
    /// 0; a missing key reads 0, so the first call stores 1. Nothing is counted while playing.
    /// </summary>
    private void OnHandleSuccess(string key)
    {
        if (mIsPlaying)
        {
            return;
        }
        int count = PlayerPrefs.GetInt(key);
        count = Mathf.Max(0, count);
        count++;
        PlayerPrefs.SetInt(key, count);
        PlayerPrefs.Save();
    }
    private void Shake()
    {
		// Only an upward jump larger than distance counts, so a drop of any size never triggers a
		// shake.
		new_y = Input.acceleration.y;
        d_y = new_y - old_y;
        old_y = new_y;
        if(d_y > distance)
        {
            OnShakeSuccess();
        }
    }

    /// <summary>
    /// Runs at most once per gesture; once the threshold is passed the gesture is marked handled,
    /// whether or not the raycast hits.
    /// </summary>
    private void CheckPointerMove()
    {
        if (mIsPointerHandled)
        {
            return;
        }
        // Unlike press handling, any touch count qualifies as long as the first finger is moving.
        if (Input.GetMouseButton(0)
            || (Input.touchCount > 0
            && Input.GetTouch(0).phase == TouchPhase.Moved))
        {
            if (Input.GetMouseButton (0)) {
                if (topAndBottomDeviceMaskOn) {
                    if (Input.mousePosition.y <= LowerTouchBoundary) {
                        return;
                    }
                }
                nowFingerPos = Input.mousePosition;
            } else {
                if (topAndBottomDeviceMaskOn) {
                    if (Input.GetTouch(0).position.y <= LowerTouchBoundary) {
                        return;
                    }
                }
                nowFingerPos = Input.GetTouch(0).position;
            }
            float distanceX = Mathf.Abs(nowFingerPos.x - startFingerPos.x);
            float distanceY = Mathf.Abs(nowFingerPos.y - startFingerPos.y);

            // Squared distance avoids a square root: moving 120 px right and 100 px up gives 14400
            // + 10000 = 24400, which is above 22500, so it is a swipe.
            if (distanceX * distanceX + distanceY * distanceY > 150f * 150f)
            {
                mIsPointerHandled = true;
                // DoRaycastSwipe hit-tests the current pointer position, not the start position.
                bool hit = mRaycastHitDisplay.DoRaycastSwipe();
                if (hit)
                {
                    OnSwipeSuccess();
                }
            }
        }
    }

    public bool isPlaying
    {
        get {
            return mIsPlaying;
        }
    }
    /// <summary>
    /// Stops whichever controller GetCurrent returns; does nothing when it returns null.
    /// </summary>
    public static void StopCurrentAnimationWithVoice()
    {
        AnimController current = GetCurrent();
        if (current != null)
        {
            current.StopAnimationWithVoice();
        }
    }
    /// <summary>
    /// Searches the scene on every call and refreshes the cache; when the search finds nothing, the
    /// previously cached controller or null is returned.
    /// </summary>
    public static AnimController GetCurrent()
    {
        if (FindObjectOfType<AnimController>() != null)
        {
            currentAnim = FindObjectOfType<AnimController>();
        }
        return currentAnim;
    }
    /// <summary>
    /// Starts the voice animation only if none is running and the clip is non-null; otherwise a
    /// supplied onComplete is invoked at once, so the caller still gets its callback.
    /// </summary>
    public void PlayAnimation(AudioClip clip, string clipName, int charaId, string serif, UnityAction onComplete = null, float pan = 1f, bool isOneShot = false, bool isImm = false)
    {
        if (!mIsInVoiceAnimation && clip!=null)
        {
            mCharaId = charaId;
            mSerif = serif;
            mAnimPlayCoroutine = StartCoroutine(_PlayAnimationWithVoiceLength(clip, clipName, onComplete, pan, isOneShot, isImm));
        }
        else if (onComplete != null)
        {
            onComplete();
        }
    }
    /// <summary>
    /// 播放动画的方法
    /// </summary>
    private IEnumerator _PlayAnimationWithVoiceLength(AudioClip clip, string clipName, UnityAction onComplete = null, float pan = 1f, bool isOneShot = false, bool isImm = false)
    {
       
        // The flags are set first, so Update stops idle switching and further PlayAnimation calls
        // fall through to their callbacks.
        mIsInVoiceAnimation = true;
        mIsPlaying = true;
        onAnimationComplete = onComplete;
        mVoiceAnimationStep = 0;
        float voiceLength = clip.length;
        // If the Animator is not already in the named state, idol states are jumped to directly
        // and a frame is yielded; if it is already in idol_b, the pending trigger back to A is
        // cleared.
        if(!anim.GetCurrentAnimatorStateInfo(0).IsName(GetStateFullName(clipName)))
        {
            if (clipName == IDOL_B || clipName == IDOL_A)
            {
                anim.Play(GetStateFullName(clipName),0,0);
                yield return null;
            }
        }
        else
        {
            if (clipName == IDOL_B)
            {
                anim.ResetTrigger(TRIGGER_A);
                yield return null;
            }
        }
        // A clip with an _in clip is treated as an action: _in plays for its length, _act plays
        // during the voice, and _out plays at the end.
        bool isAction = ContainState(GetStateInFullName(clipName));
        if (isAction)
        {
            string stateIn = GetStateInFullName(clipName);
            anim.Play(stateIn, 0, 0);
            float motionStateInLength = GetStateLength(stateIn);
            yield return new WaitForSeconds(motionStateInLength);
        }
        SerifAnimations mSerifAnim = null;
        // Step 0 means no stop was requested during the _in phase; if StopAnimationWithVoice ran,
        // the step is already 2 and the voice part is skipped entirely.
        if (mVoiceAnimationStep == 0)
        {
            // Shows the serif view for this character and line before the voice starts.
            mSerifAnim = SoundManager.Instance.SerifViewerSwitch(mCharaId, mSerif);

			float t = 0;
            mVoiceAnimationStep = 1;
            SoundManager.Instance.PlayVoiceSource(clip, pan, isOneShot);
            mSampleList = new List<float>();
            if (isAction)
            {
                string stateAct = GetStateActFullName(clipName);
                anim.Play(stateAct, 0, 0);
            }
            yield return null;

            // The voice phase runs for the clip length plus 0.1 s in unscaled time, or until a
            // stop request moves the step past 1; for example, a 3 s clip waits up to 3.1 s.
            float motionStateActLength = clip.length + 0.1f;
			while (mVoiceAnimationStep == 1 && t < motionStateActLength) //使用声音长度来作为动画时间
			{

				t += Time.unscaledDeltaTime;
                yield return null;
            }

            SoundManager.Instance.StopCurrentVoice();
            if (isAction)
            {
                // Time left in the current cycle of the state; for example, a 2 s length at
                // normalized time 1.75 gives 2 × 0.25 = 0.5 s, played at double speed over 0.25 s.
                float remainTime = anim.GetCurrentAnimatorStateInfo(0).length * (1 - anim.GetCurrentAnimatorStateInfo(0).normalizedTime % 1);
                if (remainTime > 0.1f)
                {
                    anim.speed = 2f;
                    yield return new WaitForSeconds(remainTime / 2);
                    anim.speed = 1f;
                }
            }
        }

        if (mSerifAnim != null)
        {
            mSerifAnim.Hide(0.5f);
        }
        // Step 2 marks the fade-out; the triggers are set so the Animator heads back to A and not
        // to B.
        mVoiceAnimationStep = 2;
        anim.SetTrigger(TRIGGER_A);
        anim.ResetTrigger(TRIGGER_B);
        if (isAction)
        {
            string stateOut = GetStateOutFullName(clipName);
            anim.Play(stateOut, 0, 0);
            float motionStateOutLength = GetStateLength(stateOut);
            yield return new WaitForSeconds(motionStateOutLength);
            SoundManager.Instance.StopCurrentVoice();
        }
        // The flags are cleared before the callback, so the callback can start a new animation.
        mIsInVoiceAnimation = false;
        mIsPlaying = false;

        yield return null;
        // The voice is stopped again after one frame, and the idle B timer restarts from now.
        SoundManager.Instance.StopCurrentVoice();
        ResetTriggerBTime();
        //最后才播结束委托
        if (onAnimationComplete != null)
        {
            onAnimationComplete.Invoke();
        }
    }

    /// <summary>
    /// Only requests a stop: it moves the step to 2 from 0 or 1, and the coroutine sees this at its
    /// next check, so the _out state still plays.
    /// </summary>
    public void StopAnimationWithVoice()
    {
        Debug.Log("StopAnimationWithVoice");
        if (mIsInVoiceAnimation)
        {
            if (mVoiceAnimationStep == 0)
            {
                mVoiceAnimationStep = 1;
            }
            if (mVoiceAnimationStep == 1)
            {
                mVoiceAnimationStep = 2;
            }
        }
    }

    /// <summary>
    /// Ends everything at once: stops the voice, jumps to idol_a, drops the completion callback
    /// without invoking it, stops the animation and blink coroutines, and sets the eyes back to
    /// fully open.
    /// </summary>
    public void StopAnimationImm() {
        SoundManager.Instance.StopCurrentVoice();
        mIsInVoiceAnimation = false;
        mIsPlaying = false;
        anim.Play(GetStateFullName(IDOL_A));
        onAnimationComplete = null;
        ResetTriggerBTime();
        anim.SetTrigger(TRIGGER_A);
        anim.ResetTrigger(TRIGGER_B);
        if (mAnimPlayCoroutine != null)
        {
            StopCoroutine(mAnimPlayCoroutine);
        }

        clickable = true;

        if (mBlinkPlayCoroutine != null)
        {
            StopCoroutine(mBlinkPlayCoroutine);
        }
        mEyeOpen = 99f;
    }

    /// <summary>
    /// 检查动画片段是否存在
    /// </summary>
    private bool ContainState(string stateName)
    {
        // The clip-name set is built once on first use from the runtime controller's clips.
        if (mStates == null)
        {
            mStates = new HashSet<string>();
            for (int i = 0; i < anim.runtimeAnimatorController.animationClips.Length; i++)
            {
                AnimationClip clip = anim.runtimeAnimatorController.animationClips[i];
                mStates.Add(clip.name);
            }
        }
        return mStates.Contains(stateName);
    }
    /// <summary>
    /// Linear search that compares clip names with surrounding whitespace trimmed; returns 0 when
    /// no clip matches.
    /// </summary>
    private float GetStateLength(string stateName)
    {
        for (int i = 0; i < anim.runtimeAnimatorController.animationClips.Length; i++)
        {
            AnimationClip clip = anim.runtimeAnimatorController.animationClips[i];
            if (clip.name.Trim() == stateName.Trim())
            {
                return clip.length;
            }
        }
        return 0;
    }

    private string GetStateFullName(string stateName)
    {
        // Derives the prefix from the object name: a clone named ab_cd_01(Clone) becomes ab_cd, so
        // idol_a resolves to ab_cd_idol_a; Substring throws if the name has no underscore.
        string name = gameObject.name.Replace("(Clone)", string.Empty);
        name = name.Substring(0, name.LastIndexOf('_'));
        return name + "_" + stateName;
    }

    /// <summary>
    /// Action states follow the pattern prefix_name plus _in, _act or _out.
    /// </summary>
    private string GetStateInFullName(string stateName)
    {
        string name = GetStateFullName(stateName);
        return string.Format("{0}{1}", name, "_in");
    }
    private string GetStateActFullName(string stateName)
    {
        string name = GetStateFullName(stateName);
        return string.Format("{0}{1}", name, "_act");
    }
    private string GetStateOutFullName(string stateName)
    {
        string name = GetStateFullName(stateName);
        return string.Format("{0}{1}", name, "_out");
    }

    #region 感情表現系
    private const string PARAM_EYE_L_OPEN = "PARAM_EYE_L_OPEN";
    private const string PARAM_EYE_R_OPEN = "PARAM_EYE_R_OPEN";
    private const string PARAM_MOUTH_OPEN_Y = "PARAM_MOUTH_OPEN_Y";
    private const string PARAM_MOUTH_FORM = "PARAM_MOUTH_FORM";
    private CubismModel mCubismModel;
    private Dictionary<string, CubismParameter> mParamDic;

    private int mCharaId;
    private string mSerif;

    private Coroutine mAnimPlayCoroutine;

    private bool mIsInVoiceAnimation;
    private int mVoiceAnimationStep; //播放语音动画阶段。0:Fadein  1:Idle  2:Fadeout

    private HashSet<string> mStates;

    /// <summary>
    /// Holds the last five loudness levels from CheckSound, whose average decides when the mouth
    /// moves.
    /// </summary>
    private List<float> mSampleList;

    // 瞬き
    private Coroutine mBlinkPlayCoroutine;

    /// <summary>
    /// Whether UpdateEye writes eye openness at all; set from system info in Awake.
    /// </summary>
    private bool mIsBlink = true;
    /// <summary>
    /// Bounds in seconds for the length of one blink; the two interval fields below bound the wait
    /// between blinks.
    /// </summary>
    private float mMinBlink = 0.1f;
    private float mMaxBlink = 0.15f;
    private float mNextBlinkTime;
    private float mMinBlinkInterval = 2;
    private float mMaxBlinkInterval = 6;

    // 口
    private bool mIsMouthOpenClosePlaying;

    // 目の開閉割合（ 0:閉じている 99:開きっぱなし ）
    private float mEyeOpen = 99f;
    /// <summary>
    /// Current mouth openness set by _MouthOpenClose, capped at 1.
    /// </summary>
    private float mMouthOpen = 1f;

    private float mMinMouthDuration = 0.15f;
    private float mMaxMouthDuration = 0.3f;

    /// <summary>
    /// Seconds after a press during which a release still counts as a click.
    /// </summary>
    private float mClickInterval = 0.2f;
    /// <summary>
    /// Clicks on the character are ignored while false; StopAnimationImm sets it back to true.
    /// </summary>
    public bool clickable = true;

	/// <summary>
	/// Starts a blink when one is due, then writes the mouth value while a mouth cycle runs and the
	/// eye value every frame.
	/// </summary>
	void LateUpdate()
    {
        if (mNextBlinkTime < Time.time)
        {
            Blink();
        }
        if (mIsMouthOpenClosePlaying)
        {
            UpdateMouth();
        }
        UpdateEye();
    }
    /// <summary>
    /// Lip-sync sampling runs on the fixed timestep rather than once per rendered frame.
    /// </summary>
    void FixedUpdate()
    {
        CheckSound();
    }

    void CheckSound()
    {
        if (SoundManager.Instance.IsVoicePlaying() && mIsInVoiceAnimation)
        {
            // Reads 256 output samples from the voice source, divides out its volume and averages
            // them.
            float[] spectrum = new float[256];

            SoundManager.Instance.voiceSource.GetOutputData(spectrum, 0);
            float level = 0;
            for (int i = 0; i < spectrum.Length; ++i)
            {
                level += spectrum[i] * (1f / SoundManager.Instance.voiceSource.volume);
            }
            level /= spectrum.Length;
            
            // Example: an average of 0.004 becomes round(1.2) = 1.
            level = Mathf.Abs(Mathf.Round(level * 300));
            
            if (level < 0.2f)
            {
                level = 0f;
            }

            if (mSampleList == null)
            {
                mSampleList = new List<float>();
            }
            mSampleList.Add(level);
            // Keeps a sliding window of the last five levels; a new mouth cycle starts when their
            // mean exceeds 0.9 and none is running, so levels 0, 1, 1, 2, 1 (mean 1.0) start one.
            if (mSampleList.Count > 5)
            {
                mSampleList.RemoveAt(0);
            }
            float sum = 0;
            for(int i = 0; i < mSampleList.Count; i++)
            {
                sum += mSampleList[i];
            }
            float value = sum / mSampleList.Count;

            if(!mIsMouthOpenClosePlaying && value > 0.9f)
            {
                StartCoroutine(_MouthOpenClose());
            }
        }
    }

    void UpdateEye()
    {
        if (mIsBlink)
        {
            // Without an eye blink controller the eye parameters are set directly, and both ids
            // must exist in the model or the lookup throws.
            if (mCubismEyeBlinkController == null)
            {
                mParamDic[PARAM_EYE_L_OPEN].Value = mEyeOpen;
                mParamDic[PARAM_EYE_R_OPEN].Value = mEyeOpen;
            }
            else
            {
                mCubismEyeBlinkController.EyeOpening = mEyeOpen;
            }
        }
    }

    void UpdateMouth()
    {
        // Only the vertical mouth parameter is driven, at two thirds of mMouthOpen.
        mParamDic[PARAM_MOUTH_OPEN_Y].Value = mMouthOpen * 0.66667f;
    }

    public void Blink()
    {
        // The handle is kept so StopAnimationImm can stop the blink.
        mBlinkPlayCoroutine = StartCoroutine(_Blink());
    }

    /// <summary>
    /// The eye value follows sin(t) from 0 up to 1 as t climbs to π/2 over duration seconds, so the
    /// eye shuts at once and reopens smoothly; a random 0 out of 0 to 9 makes one blink in ten
    /// repeat.
    /// </summary>
    IEnumerator _Blink()
    {
        float t = 0f;
        float duration = UnityEngine.Random.Range(mMinBlink, mMaxBlink);
        bool isTwice = UnityEngine.Random.Range(0, 10) == 0 ? true : false;
        // The next blink is scheduled at the start, so LateUpdate starts no second blink while
        // this one runs.
        ResetNextBlinkTime();
        while (t < Mathf.PI / 2)
        {
            t += Time.deltaTime / duration;
            mEyeOpen = Mathf.Sin(t);
            yield return null;
        }
        mEyeOpen = 1f;
        yield return null;
        if (isTwice)
        {
            yield return null;
            t = 0f;
            while (t < Mathf.PI / 2)
            {
                t += Time.deltaTime / duration;
                mEyeOpen = Mathf.Sin(t);
                yield return null;
            }
        }
    }
    private void ResetNextBlinkTime()
    {
        // Example: at Time.time 10, a random 4 s schedules the next blink at 14.
        mNextBlinkTime = Time.time + UnityEngine.Random.Range(mMinBlinkInterval, mMaxBlinkInterval);
    }

    /// <summary>
    /// Opens the mouth linearly to a peak at t 0.5 and closes it by t 1, scaled by a random 2 to 3
    /// and capped at 1; a target of 2.5 reaches the cap at t 0.4 and holds it until t 0.6.
    /// </summary>
    IEnumerator _MouthOpenClose()
    {
        mIsMouthOpenClosePlaying = true;

        float t = 0f;
        float target = UnityEngine.Random.Range(2.0f, 3.0f);
        float duration = UnityEngine.Random.Range(mMinMouthDuration, mMaxMouthDuration);
        while (t < 1f)
        {
            t += Time.deltaTime / duration;
            if(t > 0.5f)
            {
                mMouthOpen = 1 - t;
            }
            else
            {
                mMouthOpen = t;
            }
            mMouthOpen *= target;
            mMouthOpen = Mathf.Min(1, mMouthOpen);
            yield return null;
        }

        // Clearing the flag lets CheckSound start the next cycle and stops UpdateMouth, which
        // leaves the last value on the parameter.
        mIsMouthOpenClosePlaying = false;
    }
    #endregion

}
