/*
 * On awake, raises the event system's drag threshold to thirty pixels.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIRoot : MonoBehaviour
{
    private void Awake ()
    {
        EventSystem.current.pixelDragThreshold = 30;
    }
}
