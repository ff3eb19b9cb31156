/*
 * A panel on the UIBase lifecycle whose only behavior is in OnExit, which deactivates its cached
 * GameObject; every other hook is empty.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMessagePanel : UIBase
{
    protected override void OnInit (params object[] args)
    {
    }

    protected override void BindListener ()
    {
    }

    protected override void OnEnter (params object[] args)
    {
    }

    protected override void OnPause ()
    {
    }

    protected override void OnResume ()
    {
    }

    protected override void OnExit ()
    {
        gameObject_Cache.SetActive(false);
    }

}
