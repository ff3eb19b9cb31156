/*
 * Types a speech-bubble line letter by letter. ShowSerif fades the bubble in, clears the label,
 * sets the speaker name through autoTextFitter, and tweens SerifNum linearly from 0 to the string
 * length over length × StrDelaySecond seconds. Each setter call shows the first n characters and
 * keeps the scroll at the bottom; OnComplete writes the full line and enables scrolling. Example:
 * a 20-character line at 0.1 s per character types out in 2 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SerifAnimations : MonoBehaviour {

    public Text serifTxt;
    public ScrollRect rect;
    public CanvasGroup canvasGroup;
    public AutoTextFitter autoTextFitter;
    string serifStr;
    Tweener serifTween;
    public float StrDelaySecond = 0.1f;
    private int _num
    {
        get;
        set;
    }
    int SerifNum
    {
        get
        {
            return _num;
        }
        set
        {
            _num = value;
            SetTextLabel();
        }
    }
    void SetTextLabel()
    {
        // Requires _num to be no greater than serifStr.Length, which holds while the tween target
        // is the same string's length.
        serifTxt.text = serifStr.Substring(0, _num);
        rect.verticalNormalizedPosition = 0.0f;
    }
    void InitTextLabel()
    {
        Kill();
        serifTxt.text = string.Empty;
        // Resets the backing value directly, skipping the SerifNum setter so the previous line is
        // not redrawn.
        _num = 0;
    }

    public  void ShowSerif(int charaId, string str)
    {
        Show(0.5f);
        InitTextLabel();
        MCharacterCSVStructure m_chara = SingleMonoBehaviour<CSVManager>.Ins.GetCharacter(charaId);
        if (m_chara != null)
        {
            autoTextFitter.SetText = m_chara.name;
        }
        // An empty str leaves the previous serifStr in place. str must not be null, because its
        // Length is read below.
        if (!string.IsNullOrEmpty(str))
        {
            serifStr = str;
        }
        var delay = str.Length * StrDelaySecond;
        serifTween = DOTween.To(() => SerifNum, (n) => { SerifNum = n; }, str.Length, delay).SetEase(Ease.Linear).OnComplete(OnComplete).Play();
    }

    public void Kill()
    {
        if (serifTween == null) return;
        // Only a tween that is still playing is killed; a finished or paused one is left alone.
        if (serifTween.IsPlaying())
        {
            serifTween.Kill();
        }
    }

    void OnComplete()
    {
        rect.verticalNormalizedPosition = 0.0f;
        rect.enabled = true;
        serifTxt.text = serifStr;
    }

    public void Hide(float animTime = 0.5f)
    {
        canvasGroup.DOFade(0, animTime);
    }

    public void Show(float animTime = 0.5f)
    {
        canvasGroup.DOFade(1, animTime);
    }
}
