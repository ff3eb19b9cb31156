/*
 * Settings screen for voice, sound effect and BGM volume and the push notification switch. Each
 * slider shows the SoundManager's relative volume multiplied by 5, and moving a slider writes its
 * value divided by 5 back. The toggle stores its state in SystemConstant.isAppNotification as 1 or
 * 0 and updates the notification manager's user profile.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIOtherSoundPanel : UIBase {

    Slider sl_voice;
    Text txt_voice;

    Slider sl_se;
    Text txt_se;

    Slider sl_bgm;
    Text txt_bgm;

    [SerializeField] Toggle push_toggle;
    [SerializeField] Sprite OnPush;
    [SerializeField] Sprite OffPush;

    [SerializeField] Text warning_txt;
    [SerializeField] Text on_off_txt;

    protected override void OnInit (params object[] args)
    {
        Utility.CreateOtherCategory(transform, "設定", 1);
        // Controls are found by hierarchy path. If a child is missing, Find returns null and the
        // GetComponent call throws.
        sl_voice = transform.Find ("bg_sound/Voice/Slider").GetComponent<Slider> ();
        txt_voice = transform.Find ("bg_sound/Voice/txt_value").GetComponent<Text> ();
        sl_se = transform.Find ("bg_sound/SE/Slider").GetComponent<Slider> ();
        txt_se = transform.Find ("bg_sound/SE/txt_value").GetComponent<Text> ();
        sl_bgm = transform.Find ("bg_sound/BGM/Slider").GetComponent<Slider> ();
        txt_bgm = transform.Find ("bg_sound/BGM/txt_value").GetComponent<Text> ();
        // OnInit rounds to whole steps. Example: a relative volume of 0.55 times 5 is 2.75, which
        // rounds to 3.
        sl_voice.value = Mathf.RoundToInt(SoundManager.Instance.GetRelativeVoiceVolume () * 5);
        sl_se.value = Mathf.RoundToInt(SoundManager.Instance.GetRelativeSEVolume () * 5);
        sl_bgm.value = Mathf.RoundToInt(SoundManager.Instance.GetRelativeBGMVolume () * 5);

        txt_voice.text = sl_voice.value.ToString ();
        txt_se.text = sl_se.value.ToString ();
        txt_bgm.text = sl_bgm.value.ToString ();

        // Only the value 1 counts as on; any other value shows the toggle as off.
        push_toggle.isOn = SystemConstant.isAppNotification == 1;
        push_toggle.GetComponent<Image>().sprite = push_toggle.isOn ? OnPush : OffPush;
        push_toggle.onValueChanged.AddListener(OnPushToggle);

        warning_txt.text = "変更は次回アプリ起動時に適用されます。";
        on_off_txt.text = "OFF/ON";
    }

    protected override void BindListener()
    {
        sl_voice.onValueChanged.AddListener(OnSliderVoice);
        sl_se.onValueChanged.AddListener(OnSliderSE);
        sl_bgm.onValueChanged.AddListener(OnSliderBGM);
    }

    protected override void OnEnter(params object[] args)
    {
        // OnEnter assigns the unrounded product, so 0.55 yields 2.75 here unless the slider itself
        // is limited to whole numbers.
        sl_voice.value = SoundManager.Instance.GetRelativeVoiceVolume() * 5;
        sl_se.value = SoundManager.Instance.GetRelativeSEVolume() * 5;
        sl_bgm.value = SoundManager.Instance.GetRelativeBGMVolume() * 5;

        OnBackKeyClick = Close;
    }

    protected override void OnPause() { }

    protected override void OnResume()
    {
        OnBackKeyClick = Close;
    }

    protected override void OnExit() {
        PlayDownAnimationAndDestroy();
    }

    void OnSliderVoice(float f)
    {
        txt_voice.text = f.ToString();
        // Dividing by 5 reverses the display scaling. Example: a slider value of 3 sets a relative
        // volume of 0.6.
        float volume = f / 5f;
        SoundManager.Instance.SetRelativeVoiceVolume(volume);
    }

    void OnSliderSE(float f)
    {
        txt_se.text = f.ToString();
        float volume = f / 5f;
        SoundManager.Instance.SetRelativeSEVolume(volume);
    }

    void OnSliderBGM(float f)
    {
        txt_bgm.text = f.ToString();
        float volume = f / 5f;
        SoundManager.Instance.SetRelativeBGMVolume(volume);
    }

    void OnPushToggle(bool isOn)
    {
        push_toggle.GetComponent<Image>().sprite = isOn ? OnPush : OffPush;
        // The flag is stored as 1 or 0 before SetUserProfile runs, so the notification manager
        // sees the new state.
        SystemConstant.isAppNotification = isOn ? 1 : 0;
        SingleMonoBehaviour<NotificationManager>.Ins.SetUserProfile();
    }
}
