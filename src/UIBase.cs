/*
 * Abstract base for screen panels that UIManager drives through a lifecycle: Init on first load,
 * Enter when shown, Pause when another panel is pushed over it, Resume when it is on top again,
 * and Exit when popped. Each public lifecycle call forwards to an abstract hook that the subclass
 * implements. Helpers slide the panel down off screen before hiding or destroying it, and a
 * one-shot back key callback can be set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//UIPanelの基礎

public abstract class UIBase : MonoBehaviour
{
    protected GameObject gameObject_Cache;
    protected Transform transform_Cache;

    [SerializeField]
    protected Button closeBtn;

    public Action OnBackKeyClick;

    public void Init(GameObject obj, params object[] args)
    {
        gameObject_Cache = obj;
        transform_Cache = obj.transform;
        // The home panel instance gets no close wiring; every other panel's close button pops the
        // panel stack.
        if( obj.name != "UIHomePanel(Clone)")
        {
            //←ボタン
            if (closeBtn == null)
            {
                // Searches this component's own transform, not obj's, for a direct child named
                // btn_close.
                Transform closeButton = transform.Find("btn_close");
                if (closeButton != null)
                {
                    closeBtn = closeButton.GetComponent<Button>();
                }
            }
            if (closeBtn != null)
            {
                closeBtn.onClick.RemoveAllListeners();
                closeBtn.onClick.AddListener(Close);
            }
        }
        OnInit(args);
        BindListener();
    }
    protected abstract void OnInit(params object[] args);

    protected abstract void BindListener();

    public void Enter(params object[] args)
    {
        OnEnter(args);
    }
    protected abstract void OnEnter(params object[] args);

    public void Pause()
    {
        OnPause();
    }
    protected abstract void OnPause();

    public void Resume()
    {
        OnResume();

    }
    protected abstract void OnResume();



    public void Exit()
    {
        OnExit();

    }
    protected abstract void OnExit();


    protected void Close()
    {
        UIManager.Instance.HidePanel();
    }

    protected void HideThisPanel()
    {
        gameObject_Cache.SetActive(false);
    }

    protected void DestroyThisPanel()
    {
        string thisType = this.GetType().ToString();
        // The runtime type name must equal a UIPanelType member, for example UIGiftPanel;
        // otherwise Enum.Parse throws.
        UIPanelType uiType = (UIPanelType)Enum.Parse(typeof(UIPanelType), thisType);
        UIManager.Instance.DestroyPanel(uiType);
    }

    protected void PlayDownAnimationAndHide()
    {
        // Slides 1920 units down, the height of the panel layer, over 0.3 seconds, then
        // deactivates the object.
        transform_Cache.DOLocalMove(new Vector3(0, -1920, 0), 0.3f, false).OnComplete(() =>
        {
            HideThisPanel();
        });

    }

    protected void PlayDownAnimationAndDestroy()
    {
        transform_Cache.DOLocalMove(new Vector3(0, -1920, 0), 0.3f, false).OnComplete(() =>
        {
            DestroyThisPanel();
        });

    }

    protected void PlayClickSound(string audioName)
    {
        SoundManager.Instance.PlaySE(audioName);
    }

    public void OnBackKeyDown()
    {
        if (OnBackKeyClick == null)
        {
            var thisType = this.GetType().ToString();
            if (thisType == "UIVoiceEditingAddPanel")
            {
            }

        }
        // The callback fires once and is then cleared, so a later back key press does nothing
        // until it is set again.
        if (OnBackKeyClick != null)
        {
            OnBackKeyClick();
            OnBackKeyClick = null;
        }
        else
        {
        }

    }


}
