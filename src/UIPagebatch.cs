/*
 * Page indicator row. Setting BatchCount replaces the icons with one clone of IconObj per page,
 * centred horizontally on the parent. BatchIndex recolours the selected icon and restores the
 * previous one to white.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPagebatch : MonoBehaviour
{    
    [SerializeField] Sprite IconSprite;
    public GameObject IconObj;

    int _batchIndex;
    float _iconSpace = 33f;
    readonly Color BATCH_SELECT_COLOR = new Color(49f / 255f, 207f / 255f, 205f / 255f, 0.8f);
    List<Image> BatchIcon = new List<Image>();

    public int BatchCount{ set { CreateBatchIcon(value); } }
    public int BatchIndex {
        get { return _batchIndex; }
        set
        {
            // The index must be within 0..count-1, because both the old and the new icon are
            // looked up by index.
            BatchIcon[_batchIndex].color = Color.white;
            BatchIcon[value].color = BATCH_SELECT_COLOR;
            _batchIndex = value;
        }
    }

    void CreateBatchIcon(int _count)
    {
        foreach (var old in BatchIcon)
        {
            Destroy(old.gameObject);
        }
        BatchIcon = new List<Image>();
        // Resetting the stored index keeps the setter below from reading a stale index beyond the
        // new list.
        _batchIndex = 0;

        // Centres the row with icons 33 units apart: 5 icons run from -66 to 66, and 4 icons from
        // -49.5 to 49.5.
        float initPosition = _count % 2 == 1 ? -_iconSpace * Mathf.Floor(_count / 2) : -(_iconSpace / 2 + _iconSpace * ((_count / 2) - 1));
        for (int _i = 0; _i < _count; _i++)
        {
            GameObject icon = Instantiate(IconObj, transform);
            icon.GetComponent<RectTransform>().anchoredPosition = new Vector3(initPosition + _iconSpace * _i, 0, 0);
            icon.name = _i.ToString();
            icon.SetActive(true);

            BatchIcon.Add(icon.GetComponent<Image>());
        }

        // With a count of 0 this lookup throws, so the count must be at least 1.
        BatchIndex = 0;
    }
}
