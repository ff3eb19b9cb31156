/*
 * Enables the chosen scroll axes on scrollRect only while this component is enabled. On disable it
 * locks both axes, and if vertical scrolling was chosen it also resets the view to the top, which
 * is normalized position 1.
 */
namespace UnityEngine.UI.Custom
{
    using UnityEngine;

    public class CustomScrollRectAssist : MonoBehaviour
    {
        [SerializeField] ScrollRect scrollRect;
        [SerializeField] bool horizontal;
        [SerializeField] bool vertical;

        void OnEnable()
        {
            scrollRect.horizontal = horizontal;
            scrollRect.vertical = vertical;
        }

        void OnDisable()
        {
            scrollRect.horizontal = false;
            scrollRect.vertical = false;
            if (vertical) {
                scrollRect.verticalNormalizedPosition = 1f;
            }
        }
    }
}
