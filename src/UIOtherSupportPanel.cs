/*
 * Panel that shows a title and a body text passed in on entry; the help list opens it with an
 * entry's title and description.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIOtherSupportPanel : UIBase
{
    public ScrollRect scrollRect;
    public VerticalLayoutGroup verticalLayout;

    public Text txt_title;
    public Text txt_credits;

    protected override void OnInit(params object[] args)
    {
        Utility.CreateOtherCategory(transform, "ヘルプ", 1);
    }

    protected override void OnEnter(params object[] args)
    {
        // args must hold at least two items. A non-string argument becomes null through the as
        // cast.
        string title = args[0] as string;
        string credits = args[1] as string;

        txt_title.text = title;
        txt_credits.text = credits;

        OnBackKeyClick = Close;
    }

    protected override void OnPause()
    {
    }

    protected override void OnExit()
    {
        PlayDownAnimationAndDestroy();
    }

    protected override void OnResume()
    {
        OnBackKeyClick = Close;
    }

    protected override void BindListener()
    {
    }
}
