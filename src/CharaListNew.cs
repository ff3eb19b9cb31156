/*
 * Turns a wheel of objects about its z axis in 15-degree slots and treats the object pointing
 * along +x from the centre as selected. Objects on the left half are refilled as they pass the top
 * or bottom, taking the entry after or before their neighbour's, so the list length need not match
 * the wheel. Every frame Update sizes the heads, rotates by drag or eases toward mTargetAngle,
 * highlights the selection and computes mOffset, reports the selection once settled, then refills.
 * Init must run before the first Update, since it sets the data and step angle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CharaListNew : MonoBehaviour
{
    /// <summary>
    /// Wheel objects in angular order; InitItems places object i at i times 15 degrees from +x.
    /// Each needs a child img_head_0 with an Image, plus img_head_0/img_icon.
    /// </summary>
    public List<GameObject> goList;                         // 倉庫
    List<CharaList.ItemData> mItemDatas;                    // 反映データ
    /// <summary>
    /// Index of the selected object in goList, derived from the current rotation by
    /// UpdateItemColor.
    /// </summary>
    int mOffset;                                            // オフセット
    public UnityAction<CharaListItem> onValueChange;        // 変更event

    public Sprite sprite_normal;                            // 表示選択されていない Icon

    public Sprite sprite_frant;                             // 表示選択されている Icon

    public Button btn_up;                                   // 上ボタン

    public Button btn_down;                                 // 下ボタン

    public void Init(List<CharaList.ItemData> itemDatas)
    {
        mItemDatas = itemDatas;
        // Integer division gives exactly 15 degrees per slot, and SetCurrentCharaData, which also
        // fills the wheel, needs this before it runs.
        mDeltaAngle = 360 / 24;
        SetCurrentCharaData();

        btn_up.onClick.AddListener(() =>
        {
            float delta = 360f / 24;
            // Rounds the current angle to the nearest slot, then targets one slot further, which
            // Update eases toward; z = 29 rounds to slot 2, so the target is 45 degrees.
            mTargetAngle = new Vector3(0, 0, (Mathf.RoundToInt(transform.localEulerAngles.z / delta) + 1) * delta);
        });

        btn_down.onClick.AddListener(() =>
        {
            float delta = 360f / 24;
            mTargetAngle = new Vector3(0, 0, (Mathf.RoundToInt(transform.localEulerAngles.z / delta)-1) * delta);
        });
    }

    /// <summary>
    /// ID依存でデータを取得する
    /// </summary>
    /// <param name="charaId"></param>
    /// <returns></returns>
    int GetIndexByCharaId(int charaId)
    {
        for (int i = 0; i < mItemDatas.Count; ++i)
        {
            if (mItemDatas[i].charaId == charaId)
            {
                return i;
            }
        }
        // Unknown ids fall back to entry 0.
        return 0;
    }

    /// <summary>
    /// アイテムデータ反映
    /// </summary>
    void SetItemDatas(int start)
    {
        // The first half of the wheel gets entries start, start+1…; the second half, counted back
        // from the last object, gets the entry before start, then the one before that, so entries
        // run on across object 0 both ways. With 24 objects, 30 entries and start 0, objects 0..11
        // get 0..11 and objects 23..12 get 29..18.
        for (int i = 0; i < goList.Count / 2; i++)
        {
            Image image = goList[i].transform.Find("img_head_0/img_icon").GetComponent<Image>();
            image.sprite = GetItemData(start + i).head;
            goList[i].GetOrAddComponent<CharaListItem>().data = GetItemData(start + i);
            image.SetNativeSize();
        }
        
        for (int i = 0; i < goList.Count / 2; i++)
        {
            Image image = goList[goList.Count - 1 - i].transform.Find("img_head_0/img_icon").GetComponent<Image>();
            image.sprite = GetNegativeItemData(i - start).head;
            goList[goList.Count - 1 - i].GetOrAddComponent<CharaListItem>().data = GetNegativeItemData(i - start);
            image.SetNativeSize();
        }
    }

    /// <summary>
    /// Topの氟児データ反映
    /// </summary>
    /// <param name="item"></param>
    void SetTopItem(GameObject item)
    {
        // The neighbour is the object one place behind in goList, with 0 wrapping to the last;
        // this object takes the entry after the neighbour's, found by reference with IndexOf.
        int index = goList.IndexOf(item);
        int preIndex = (index - 1) % goList.Count;
        if (preIndex < 0)
        {
            preIndex = goList.Count + preIndex;
        }

        GameObject preGo = goList[preIndex];
        var preitem = preGo.GetComponent<CharaListItem>();
        index = mItemDatas.IndexOf(preitem.data);
        // A neighbour showing entry 29 of 30 gives (29 + 1) % 30 = 0, wrapping to the start.
        preIndex = (index + 1) % mItemDatas.Count;

        Image image = item.transform.Find("img_head_0/img_icon").GetComponent<Image>();
        image.sprite = mItemDatas[preIndex].head;
        item.GetOrAddComponent<CharaListItem>().data = mItemDatas[preIndex];
        image.SetNativeSize();
    }

    /// <summary>
    /// Bottomの氟児データ反映
    /// </summary>
    /// <param name="item"></param>
    void SetBottomItem(GameObject item)
    {
        // Mirror of SetTopItem: the neighbour is one place ahead, with the last wrapping to 0, and
        // this object takes the entry before it.
        int index = goList.IndexOf(item);
        int preIndex = (index + 1) % goList.Count;
        GameObject preGo = goList[preIndex];
        var preitem = preGo.GetComponent<CharaListItem>();
        index = mItemDatas.IndexOf(preitem.data);
        // Entry 0 wraps to the last one: (0 - 1) % N is -1, then N - 1.
        preIndex = (index - 1) % mItemDatas.Count;
        if (preIndex < 0)
        {
            preIndex = mItemDatas.Count + preIndex;
        }
        Image image = item.transform.Find("img_head_0/img_icon").GetComponent<Image>();
        image.sprite = mItemDatas[preIndex].head;
        item.GetOrAddComponent<CharaListItem>().data = mItemDatas[preIndex];
        image.SetNativeSize();
    }

    void UpdateBottomItem()
    {
        for (int i = 0; i < goList.Count; i++)
        {
            float angle = angle_360(goList[i].transform.position - transform.position, new Vector3(0, -1, 0));
            // angle_360 is unsigned, so this picks objects within 15 degrees of straight down on
            // either side, and the x test keeps those left of the parent. mCurrentBottomItem makes
            // an object refill once per visit rather than every frame it stays in the zone.
            if (angle >= 0 && angle < 15)
            {
                if (goList[i].transform.position.x - goList[i].transform.parent.position.x < 0)
                {
                    if (mCurrentBottomItem != goList[i])
                    {
                        mCurrentBottomItem = goList[i];
                        SetBottomItem(mCurrentBottomItem);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 現在のキャラのデータを取得(データの書き換え回数を減らす)
    /// </summary>
    void SetCurrentCharaData()
    {
        int charaId = 1;
        if (Api.Model.GetInstance != null && Api.Model.GetInstance.UPDATE_INFO != null && Api.Model.GetInstance.UPDATE_INFO.player != null)
        {
            charaId = Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id;
        }

        // Refills the wheel from the current character's entry, so object 0 holds it, and turns the
        // wheel back so object 0 is at +x. mTargetAngle is set too, so Update's easing keeps that
        // angle.
        SetItemDatas(GetIndexByCharaId(charaId));
        transform.localEulerAngles = Vector3.zero;
        mTargetAngle = transform.localEulerAngles;
        // Setting size, highlight and mCurrentItem now means the first UpdateEvent does not report
        // the starting character as a change.
        UpdateItemSize();
        UpdateItemColor();

        mCurrentItem = GetItemObj(mOffset);
    }

    /// <summary>
    /// 動的に選択されているアイテムの大きさを変える
    /// </summary>
    void UpdateItemSize()
    {
        // 選択されているアイテムが拡大する
        for (int i = 0; i < goList.Count; i++)
        {
            float angle = angle_360(goList[i].transform.position - transform.position, new Vector3(1, 0, 0)) % 360;
            if (Mathf.Abs(angle) < mDeltaAngle * 3)
            {
                // Within 45 degrees of +x the scale is 1 + 0.8·sin²((3 - a/15)/3): a = 0 gives
                // about 1.57, a = 15 about 1.31, and a = 45 gives 1, meeting the else branch.
                goList[i].transform.Find("img_head_0").localScale = Vector3.one * (1 + Mathf.Sin((3 - Mathf.Abs(angle) / mDeltaAngle) / 3) * Mathf.Sin((3 - Mathf.Abs(angle) / mDeltaAngle) / 3) * 0.8f);
            }
            else
            {
                goList[i].transform.Find("img_head_0").localScale = Vector3.one * 1.0f;
            }

            // Cancels the wheel's rotation on the head so icons stay upright while the wheel
            // turns.
            goList[i].transform.Find("img_head_0").eulerAngles = Vector3.zero;
        }
    }

    void UpdateItemColor()
    {
        // A wheel reading z = 330 (that is -30) gives -round(22) = -22, and GetItemObj(-22) wraps
        // to object 2, which sits at +x.
        mOffset = -Mathf.RoundToInt(transform.localEulerAngles.z / mDeltaAngle);
        GameObject currentItem = GetItemObj(mOffset);
        // Sprites change only when the selection moves to a different object.
        if (currentItem != mFrontItem)
        {
            if (mFrontItem != null)
            {
                mFrontItem.transform.Find("img_head_0").GetComponent<Image>().sprite = sprite_normal;
            }
            currentItem.transform.Find("img_head_0").GetComponent<Image>().sprite = sprite_frant;
            mFrontItem = currentItem;
        }
    }

    void UpdateEvent()
    {
        // Reports only when within 2 degrees of the target, so objects passed mid-spin are
        // skipped; relies on mOffset, which UpdateItemColor computes earlier in the same frame.
        if (Quaternion.Angle(transform.rotation, Quaternion.Euler(mTargetAngle)) < 2)
        {
            GameObject item = GetItemObj(mOffset);
            if (mCurrentItem != item)
            {
                mCurrentItem = item;
                if (onValueChange != null)
                {
                    onValueChange(mCurrentItem.GetComponent<CharaListItem>());
                }
            }
        }
    }

    GameObject GetItemObj(int offset)
    {
        // Wraps any offset into goList's range; -22 with 24 objects gives 2.
        int index = offset % goList.Count;
        if (index < 0)
        {
            index = goList.Count + index;
        }
        return goList[index];
    }

    CharaList.ItemData GetNegativeItemData(int index)
    {
        // Negative remainders wrap to the end; 0 gives the last entry, 1 the one before it, -1 the
        // first.
        int i = index % mItemDatas.Count;

        if (i < 0)
        {
            i += mItemDatas.Count;
        }
        return mItemDatas[mItemDatas.Count - 1 - i];
    }

    CharaList.ItemData GetItemData(int index)
    {
        int i = index % mItemDatas.Count;

        if (i < 0)
        {
            i = - i;
        }
        return mItemDatas[i];
    }

    Vector3 mStartPos;
    bool mIsPress;
    /// <summary>
    /// Vertical drag in pixels since the press; OnPointUp uses it to tell a short flick from a long
    /// drag.
    /// </summary>
    float mTotalY;

    float mDeltaAngle;

    /// <summary>
    /// Euler rotation the wheel eases to while not pressed; set by the buttons, drag release and
    /// SetCurrentCharaData.
    /// </summary>
    Vector3 mTargetAngle;
    GameObject mCurrentTopItem;
    GameObject mCurrentBottomItem;

    GameObject mCurrentItem;
    GameObject mFrontItem;

    public void OnPointDown()
    {
        Debug.Log("OnPointDown");
        mStartPos = Input.mousePosition;
        mIsPress = true;
        mTotalY = 0;
    }

    public void OnPointUp()
    {
        Debug.Log("OnPointUp");
        mIsPress = false;
        float delta = 360f / 24;
        // Drags under 100 pixels move one slot in the drag direction from the truncated slot: z =
        // 20 is slot 1, so an upward drag targets 30 and a downward one 15. Longer drags snap to
        // the nearest slot, so z = 20 gives 15.
        if (Mathf.Abs(mTotalY) < 100f)
        {
            if (mTotalY > 0)
            {
                // 右回転
                mTargetAngle = new Vector3(0, 0, ((int)(transform.localEulerAngles.z / delta) + 1) * delta);
            }
            else
            {
                // 左回転
                mTargetAngle = new Vector3(0, 0, (int)(transform.localEulerAngles.z / delta) * delta);
            }
        }
        else
        {
            mTargetAngle = new Vector3(0, 0, Mathf.RoundToInt(transform.localEulerAngles.z / delta) * delta);
        }
    }

    int direct = 1;
    private void Update()
    {
        UpdateItemSize();
        if (mIsPress)
        {
            // The anchor moves every frame, so pos is the pointer movement since the last frame.
            Vector3 pos = Input.mousePosition - mStartPos;

            mStartPos = Input.mousePosition;
            mTotalY += pos.y;
            float deltaSpeed = direct * pos.y * Mathf.Abs(pos.y) * Time.deltaTime / 100;
            // Turns by 3·dy·dt plus direct·dy·|dy|·dt/100 degrees, both in the drag's direction; dy =
            // 10 pixels at dt = 0.016 gives 0.48 + 0.016 = 0.496 degrees.
            transform.Rotate(new Vector3(0, 0, 1), pos.y * Time.deltaTime * 3 + deltaSpeed);
        }
        else
        {
            // Covers 30% of the remaining rotation each frame and approaches the target without
            // reaching it exactly, which UpdateEvent's 2-degree tolerance allows for.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(mTargetAngle), 0.3f); ;
        }

        UpdateItemColor();
        UpdateEvent();
        UpdateTopItem();
        UpdateBottomItem();
    }

    void UpdateTopItem()
    {
        for (int i = 0; i < goList.Count; i++)
        {
            // Same zone test as UpdateBottomItem, around straight up instead of straight down.
            float angle = angle_360(goList[i].transform.position - transform.position, new Vector3(0, 1, 0));
            if (angle >= 0 && angle < 15)
            {
                if (goList[i].transform.position.x - goList[i].transform.parent.position.x < 0)
                {
                    if (mCurrentTopItem != goList[i])
                    {
                        mCurrentTopItem = goList[i];
                        SetTopItem(mCurrentTopItem);
                    }
                }
            }
        }
    }

    float angle_360(Vector3 from_, Vector3 to_)
    {
        // The result is unsigned, 0 to 180 degrees, so callers cannot tell the side from it.
        return Vector3.Angle(from_, to_);
    }

    #region 初始化物品
    // 手動で生成
    public GameObject item;

    /// <summary>
    /// 24 copies are made, and 360 / count matches the 15-degree step used elsewhere.
    /// </summary>
    int count = 24;

    float radius = 1200;

    public bool load;

    void InitItems()
    {
        foreach (var item in goList)
        {
            // Destroys at once rather than at frame end, so the list can be rebuilt in the same
            // call.
            DestroyImmediate(item);
        }
        goList.Clear();
        for (int i = 0; i < count; i++)
        {
            GameObject gameObject = Instantiate(item);
            gameObject.transform.SetParent(transform);
            gameObject.transform.localScale = Vector3.one * 0.5f;
            gameObject.transform.localPosition = new Vector3(radius, 0, 0);
            // Placed at radius on +x, then orbited about the centre by i times 15 degrees to reach
            // its slot; the next line clears the tilt that RotateAround gives the object itself.
            gameObject.transform.RotateAround(transform.position, new Vector3(0, 0, 1), i * 360f / count);
            gameObject.transform.localEulerAngles = Vector3.zero;
            gameObject.SetActive(true);
            goList.Add(gameObject);
        }
    }
    #endregion 初始化物品
}
