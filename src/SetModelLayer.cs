/*
 * On Awake, sets every MeshRenderer under this object, including inactive ones, to sortingOrder
 * -1, so they draw behind renderers at the default order in the same sorting layer.
 */
using UnityEngine;

public class SetModelLayer : MonoBehaviour
{
    void Awake()
    {
        var r = GetComponentsInChildren<MeshRenderer>(true);
        for (int i = 0; i < r.Length; i++)
        {
            r[i].sortingOrder = -1;
        }
    }
}
