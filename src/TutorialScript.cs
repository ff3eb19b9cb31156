/*
 * Runs a tap-through tutorial pager. Init shows the first sprite with a scale-in tween, and each
 * tap advances to the next sprite. A tap past the last sprite runs the callback, re-enables the
 * back key and destroys the object. The back key stays disabled from Start until that final tap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class TutorialScript : MonoBehaviour
{
    [SerializeField]
    Button TutorialBtnImg;

    UnityAction callback;

    int pageIndex = 0;

    List<Sprite> imagesList;


    void Start()
    {
        SingleMonoBehaviour<BackKeyManager>.Ins.DisableBackKey = true;
        TutorialBtnImg.onClick.AddListener(OnClick);
    }

    void ShowImageWithAnimation()
    {
        TutorialBtnImg.image.rectTransform.localScale = Vector3.zero;
        // The first page waits 0.2 s before scaling in, while later pages scale in at once.
        if (pageIndex == 0)
        {
            TutorialBtnImg.image.rectTransform.DOScale(Vector3.one, 0.2f).SetDelay(0.2f);
        }
        else
        {
            TutorialBtnImg.image.rectTransform.DOScale(Vector3.one, 0.2f);
        }
    }

    /// <summary>
    /// imagesList must contain at least one sprite, because page 0 is shown immediately.
    /// </summary>
    public void Init(List<Sprite> imagesList, UnityAction callback)
    {
        this.imagesList = imagesList;
        this.callback = callback;
        TutorialBtnImg.image.sprite = imagesList[pageIndex];
        ShowImageWithAnimation();
    }

    void OnClick()
    {
        pageIndex++;
        if(pageIndex < imagesList.Count)
        {
            TutorialBtnImg.image.sprite = imagesList[pageIndex];
            ShowImageWithAnimation();
        }
        else
        {
            // The callback runs before the back key is re-enabled and the object is destroyed.
            if (callback != null)
            {
                callback();
            }
            SingleMonoBehaviour<BackKeyManager>.Ins.DisableBackKey = false;
            Destroy(this.gameObject);
        }
    }

}
