/*
 * Turns pointer input into touch feedback. A short tap plays a sound and spawns a touch effect at
 * the pointer, while a drag past 100 pixels shows a swipe effect that follows the pointer. Update
 * tracks each press with duration, mStartPos and mIsMoving. One swipe effect lives in mSwipeEffect
 * from swipe start until release, then fades out and is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TouchEffectManager : SingleMonoBehaviour<TouchEffectManager>
{
    private float duration;
    private Vector3 mStartPos;
    private float mStartTime;
    private float minDis = 1.0f;
    private float minDuration = 0.2f;
    private GameObject mSwipeEffect;
    private bool mIsMoving = false;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A new press resets the timer and the swipe flag, starting a fresh choice between tap
            // and swipe.
            duration = 0.0f;
            mStartPos = Input.mousePosition;
            mIsMoving = false;
        }

        if (Input.GetMouseButton(0))
        {
            // Distance is measured in screen pixels, so the 100-pixel threshold is a different
            // share of the screen on each device.
            if (Vector3.Distance(Input.mousePosition, mStartPos) > 100 && !mIsMoving)
            {
                OnSwipeStart(Input.mousePosition);
                mIsMoving = true;
            }

            if (mIsMoving)
                OnSwipeMove();
        }
        // Added every frame whether the button is held or not; only a new press resets it.
        duration += Time.deltaTime;
        if (Input.GetMouseButtonUp(0))
        {
            if (mIsMoving)
            {
                mIsMoving = false;
                OnSwipeEnd();
            }
            else if (duration < 0.5f)
            {
                // A release within 0.5 seconds that never became a swipe counts as a tap.
                OnClick(Input.mousePosition);
            }
        }
    }

    private void OnSwipeStart(Vector3 pos)
    {

        if (mSwipeEffect == null)
        {
            mSwipeEffect = ResourcesManager.Ins.GetPrefab("Prefabs/Common/SwipeEffect");
            mSwipeEffect.transform.SetParent(CommonController.UICanvas.transform);
			var swipeEffects = mSwipeEffect.GetComponentsInChildren<ParticleSystem>(true);
			foreach (var swipeEffect in swipeEffects)
			{
				swipeEffect.GetComponent<ParticleSystem>().Play();
				// Sorting order 999 draws these particles above renderers with a lower order.
				swipeEffect.GetComponent<ParticleSystemRenderer>().sortingOrder = 999;
			}
        }
        mSwipeEffect.gameObject.SetActive(true);
    }

    private void OnSwipeMove()
    {
        GameObject go = mSwipeEffect;
        CanvasScaler cs = CommonController.UICanvas.GetComponent<CanvasScaler>();
        RectTransform swipe = go.GetComponent<RectTransform>();
        float fScale = 0;
        // Maps screen pixels to canvas units using reference height over screen height. For
        // example, a reference of 1334 on a 667-pixel-tall screen gives a scale of 2, so a pointer
        // at (100, 200) on a 375-wide screen lands at (-175, -267) from the centre.
        fScale = cs.referenceResolution.y / Screen.height;
        Vector3 vScreenPos = Input.mousePosition;
        vScreenPos = new Vector3(vScreenPos.x - Screen.width / 2.0f, vScreenPos.y - Screen.height / 2.0f, 0) * fScale;
        swipe.anchoredPosition3D = vScreenPos;
    }

    private void OnSwipeEnd()
    {
        if (mSwipeEffect != null)
        {
            ParticleSystem[] psList = mSwipeEffect.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem ps in psList)
            {
                ps.Stop();
            }
            // Stopped particles get two seconds to fade before the object is destroyed, and
            // clearing the field lets the next swipe create a new instance.
            StartCoroutine(_DelayDestroy(mSwipeEffect));
            mSwipeEffect = null;
        }
    }

    IEnumerator _DelayDestroy(GameObject go)
    {
        yield return new WaitForSeconds(2);
        Destroy(go);
    }

    private void OnClick(Vector3 pos)
    {
        SoundManager.Instance.PlaySE(SoundSE.SE02.ToString());
        GameObject go = ResourcesManager.Ins.GetPrefab("Prefabs/Common/TouchEffect");
        var psList = go.GetComponentsInChildren<ParticleSystem>(true);
        foreach(var ps in psList)
        {
            ps.GetComponent<ParticleSystemRenderer>().sortingOrder = 999;
        }
        go.name = "TouchEffect";
        go.transform.SetParent(CommonController.UICanvas.transform);
        
        CanvasScaler cs = CommonController.UICanvas.GetComponent<CanvasScaler>();
        float fScale = 0;
        fScale = cs.referenceResolution.y / Screen.height;
        pos = new Vector3(pos.x - Screen.width / 2.0f, pos.y - Screen.height / 2.0f, 0) * fScale;
        go.GetComponent<RectTransform>().anchoredPosition3D = pos;
        go.SetActive(true);
    }
}
