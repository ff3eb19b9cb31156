/*
 * Pools instances of itemObj under itemRoot, using active state as the only in-use marker. OnAwake
 * pre-creates inactive copies. GetPooledGameObject returns the first inactive copy, still
 * inactive, so the caller must activate it. If none is inactive, it creates a new, active copy
 * when isCanAdd is set and returns null otherwise. Items go back to the pool by being deactivated
 * through HideGameObject, Clear or Reset.
 */
using System.Collections.Generic;
using UnityEngine;
public class ItemPool : MonoBehaviour
{
    public GameObject itemObj;
    public Transform itemRoot;
    List<GameObject> itemObjs;
    public bool isCanAdd = true;

    public void OnAwake(int amount)
    {
        if (itemObjs == null)
        {
            itemObjs = new List<GameObject>();
        }
        for (int i = 0; i < amount; i++)
        {
            GameObject tempItemObj = Instantiate(itemObj);
            // SetParent keeps the world transform, so scale, position and rotation are then
            // snapped to the root's.
            tempItemObj.transform.SetParent(itemRoot);
            tempItemObj.transform.localScale = Vector3.one;
            tempItemObj.transform.position = itemRoot.position;
            tempItemObj.transform.rotation = itemRoot.rotation;
            tempItemObj.SetActive(false);
            itemObjs.Add(tempItemObj);
        }
    }

    public void Reset()
    {
        for (int i = 0; i < itemObjs.Count; i++)
        {
            // Deactivates itemRoot's children by index rather than the list entries, so itemRoot
            // needs at least itemObjs.Count children. Both this and Clear require the list to
            // exist already.
            itemRoot.GetChild(i).gameObject.SetActive(false);
        }
    }

    public GameObject GetPooledGameObject()
    {
        if (itemObjs == null)
        {
            itemObjs = new List<GameObject>();
        }
        if (itemObjs.Count > 0)
        {
            for (int i = 0; i < itemObjs.Count; i++)
            {
                if (!itemObjs[i].activeSelf)
                {
                    return itemObjs[i];
                }
            }
        }

        if (isCanAdd)
        {
            GameObject tempItemObj = Instantiate(itemObj);
            tempItemObj.transform.SetParent(itemRoot);
            tempItemObj.transform.localScale = Vector3.one;
            tempItemObj.transform.position = itemRoot.position;
            tempItemObj.transform.rotation = itemRoot.rotation;
            itemObjs.Add(tempItemObj);
            return tempItemObj;
        }
        return null;
    }


    public void KillGameObject(GameObject go)
    {
        if (itemObjs != null)
        {
            // The object is removed before being destroyed so the pool never hands out a destroyed
            // object. Nothing happens if the pool was never filled.
            itemObjs.Remove(go);
            Destroy(go);
        }
    }

    public void HideGameObject(GameObject go)
    {
        go.gameObject.SetActive(false);
    }

    public void Clear()
    {
        for (int i = 0; i < itemObjs.Count; i++)
        {
            if (itemObjs[i].activeSelf)
            {
                itemObjs[i].SetActive(false);
            }
        }
    }
}
