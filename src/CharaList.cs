/*
 * Shows a vertical carousel in which a fixed set of objects cycles through a longer list of
 * character entries. Awake caches each object's starting position and scale as numbered slots.
 * Move shifts every object to a new slot, and only objects landing on the first or last slot get
 * fresh data, so a few objects can show any number of entries. Buttons and queued drag steps both
 * go through Up or Down. The object reaching slot 3 ends the move, re-enables input and reports
 * the selection, and Init must run after Awake because it relies on the cached slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class CharaList : MonoBehaviour
{
    [SerializeField]
    public Button btn_up;                       // 上へボタン
    [SerializeField]
    public Button btn_down;                     // 下へボタン

    /// <summary>
    /// Carousel objects; each needs a CharaListItem, an Image and a child named img_icon that has
    /// an Image.
    /// </summary>
    public List<GameObject> items;              // アイテムオブジェクト List

    /// <summary>
    /// Slot layout cached in Awake: index 0 is the start slot, 3 is the front (selected) slot and
    /// the last index is the end slot.
    /// </summary>
    List<Vector3> mPositions;                   // アイテム座標ポジション
    List<Vector3> mScales;                      // アイテムのスケール

    public CharaListItem currentItem;           // 現在表示されているアイテム
    public UnityAction<CharaListItem> onValueChange;        // 変更event

    public UnityAction onStartRotate;

    public List<ItemData> mItemDataList;        // 表示データリスト  

    public Sprite sprite_normal;                // 表示選択されていない Icon
    public Sprite sprite_frant;                 // 表示選択されている Icon

    /// <summary>
    /// Rotation offset: object i sits in slot (i + mCurrentIndex) mod items.Count; it may be
    /// negative.
    /// </summary>
    int mCurrentIndex;                          // カレント index
    /// <summary>
    /// Entry shown at the start slot, while the end slot shows mDataIndex - 6; it is wrapped only
    /// when used, so it can grow or go negative.
    /// </summary>
    int mDataIndex;                             // データ index
    public Ease ease;                           // DOTween Easing

    Coroutine multiMoveRoutine;
    /// <summary>
    /// A vertical drag of a tenth of the screen height queues one step; the height is read once,
    /// when the component is created.
    /// </summary>
    float mMinMoveDis = Screen.height / 10f;
    /// <summary>
    /// True from Move until the object reaching the front slot calls OnMoveDone; Up and Down are
    /// ignored meanwhile.
    /// </summary>
    bool mIsMoving;
    ItemData mStartData;
    ItemData mEndData;

    Vector3 mStartPos;
    bool mIsPress;
    /// <summary>
    /// Steps queued by dragging: positive runs Up and negative runs Down, consumed one at a time by
    /// _MultiMove.
    /// </summary>
    int mMoveCount;

    [System.Serializable]
    public class ItemData
    {
        public int charaId;
        public Sprite head;
        public Sprite body;
    }

    private void Awake()
    {
        // Slot i takes the position and scale items[i] has in the scene, and CharaListItem.pos is
        // always copied from this list, so the exact IndexOf matches in IsFrontPos, IsStartPos and
        // IsEndPos hold.
        mPositions = new List<Vector3>();
        mScales = new List<Vector3>();
        for (int i = 0; i < items.Count; i++)
        {
            mPositions.Add(items[i].transform.localPosition);
            mScales.Add(items[i].transform.localScale);
        }

        // ボタンイベント登録
        btn_up.onClick.AddListener(() =>
        {
            Up();
        });
        btn_down.onClick.AddListener(() =>
        {
            Down();
        });
    }

    private void OnEnable()
    {
        mMoveCount = 0;
        // Keeps a single _MultiMove running across disable and enable; resetting mMoveCount drops
        // any drag steps still queued.
        if (multiMoveRoutine != null)
        {
            StopCoroutine(multiMoveRoutine);
        }
        multiMoveRoutine = StartCoroutine(_MultiMove());
    }

    /// <summary>
    /// リストデータ初期化
    /// </summary>
    /// <param name="itemDataList"></param>
    public void Init(List<ItemData> itemDataList)
    {
        mItemDataList = itemDataList;
        mCurrentIndex = 0;

        // 初期化前に座標をもとに戻す
        for (int i = 0; i < items.Count; i++)
        {
            // InitData hands out entries by object index, which assumes object i is back in slot
            // i.
            items[i].transform.localPosition = mPositions[i];
            items[i].transform.localScale = mScales[i];
        }
        InitData();
    }

    /// <summary>
    /// データ初期化
    /// </summary>
    void InitData()
    {
        // Fills objects back to front: with 7 objects and 10 entries, objects 6..0 get entries
        // 0..6, and mDataIndex ends at 6, the entry in the start slot.
        for (int i = items.Count - 1; i >= 0; i--)
        {
            int index = (items.Count - i - 1) % mItemDataList.Count;

            SetItemData(items[i], mItemDataList[index], mPositions[i]);
            if (i == 0)
            {
                mStartData = mItemDataList[index];
            }
            if (i == items.Count - 1)
            {
                mEndData = mItemDataList[index];
            }
            mDataIndex = index;
        }

        // Three instant backward steps bring entry 0 to front slot 3, and each step refills the
        // object entering the end slot with mDataIndex - 6, wrapped. With 7 objects and 10
        // entries, slots 0..6 end up showing 3,2,1,0,9,8,7.
        for (int i = 0; i < 3; ++i)
        {
            mCurrentIndex -=1;
            mDataIndex -= 1;
            Move(true);
        }

        // Defaults to 1, which leaves entry 0 in front, when player data is unavailable.
        int charaId = 1;

        // キャラIDの取得(現在使用しているキャラを戦闘開始時に表記する)
        if (Api.Model.GetInstance != null && Api.Model.GetInstance.UPDATE_INFO != null && Api.Model.GetInstance.UPDATE_INFO.player != null)
        {
            charaId = Api.Model.GetInstance.UPDATE_INFO.player.current_m_character_id;
        }
        // IDをindex用にする
        if (charaId > 0)
        {
            // Treats the id as a one-based position in the list: each forward step brings the next
            // entry to the front, so id 3 takes two steps and shows entry 2. Ids of 0 or less take
            // no steps.
            charaId -= 1;
        }
            
        // そのIDまで移動させる
        for (int i = 0; i < charaId; ++i)
        {
            mCurrentIndex += 1;
            mDataIndex += 1;
            Move(true);
        }
    }

    /// <summary>
    /// Button 上へボタン
    /// </summary>
    void Up()
    {
        // Ignored while a move is running; _MultiMove retries queued drag steps on later frames.
        if (mIsMoving)
        {
            return;
        }
        mCurrentIndex -= 1;
        mDataIndex -= 1;
        Move(false);
    }

    /// <summary>
    /// Button 下へボタン
    /// </summary>
    void Down()
    {
        if (mIsMoving)
        {
            return;
        }
        mCurrentIndex += 1;
        mDataIndex += 1;
        Move(false);
    }

    /// <summary>
    /// 移動
    /// </summary>
    /// <param name="moveImm"></param>
    void Move(bool moveImm = false)
    {
        // 回転スタート時イベント
        if (onStartRotate != null){
            onStartRotate();
        }

        // Every move puts exactly one object into slot 3, and only that object's OnMoveDone turns
        // input back on.
        DisableButtons();
        mIsMoving = true;

        // The C# remainder keeps the sign, so the offset stays within (-Count, Count); the loop
        // below folds negative slot numbers back into range.
        mCurrentIndex = mCurrentIndex % items.Count;

        for (int i = 0; i < items.Count; i++)
        {
            // Example with 7 objects and mCurrentIndex -3: object 1 gets 1 - 3 = -2, which folds
            // to slot 5.
            int index = (i + mCurrentIndex) % items.Count;

            if (index < 0)
            {
                index += items.Count;
            }

            Vector3 pos = mPositions[index];

            Vector3 scale = mScales[index];

            // Half-second tween, or an instant jump when moveImm is set.
            MoveItem(items[i], pos, scale, 0.5f , moveImm);
            // Must follow MoveItem, because it reads the new slot that MoveItem stores in
            // CharaListItem.pos.
            SetItemData(items[i]);
        }
    }

    /// <summary>
    /// アイテムを移動
    /// </summary>
    /// <param name="item"></param>
    /// <param name="targetPos"></param>
    /// <param name="targetScale"></param>
    /// <param name="duration"></param>
    void MoveItem(GameObject item, Vector3 targetPos, Vector3 targetScale, float duration, bool moveImm)
    {
        // The slot is recorded at once, before the tween ends, so SetItemData and IsFrontPos work
        // on the destination rather than the on-screen position.
        item.GetComponent<CharaListItem>().pos = targetPos;
        // Every object loses the highlight; only the one reaching the front slot gets sprite_frant
        // back.
        item.GetComponent<Image>().sprite = sprite_normal;

        // 座標互換 ボタンの簡略
        if (moveImm)
        {
            // Instant path used by InitData: no tween runs and no voice line is played.
            item.transform.localPosition = targetPos;
            item.transform.localScale = targetScale;
            
            if (IsFrontPos(targetPos))
            {
                if (!moveImm)
                {
                    // 回転音を流す
                    SoundManager.Instance.PlaySE(SoundSE.SE05.ToString());
                }

                OnMoveDone(item, targetPos);
                item.GetComponent<Image>().sprite = sprite_frant;
            }
        }
        // ボタン操作
        else
        {
            // Only the front object's completion callback ends the move; the other objects finish
            // without effect.
            item.transform.DOLocalMove(targetPos, duration).
                SetEase(ease).
                OnComplete(() =>
            {
                if (IsFrontPos(targetPos))
                {
                    if (!moveImm)
                    {
                        // 回転音を流す
                        SoundManager.Instance.PlaySE(SoundSE.SE05.ToString());
                    }

                    OnMoveDone(item, targetPos);
                    item.GetComponent<Image>().sprite = sprite_frant;

                    // Looks up a voice for the new front character under the character-select
                    // condition; nothing plays if none is found.
                    var voice = SingleMonoBehaviour<CSVManager>.Ins.GetVoiceByCondition(
                            item.GetComponent<CharaListItem>().data.charaId,
                            (int)ConditionType.CHARA_SELECT);

                    if (voice != null)
                    {
                        SoundManager.Instance.PlayVoice(voice.id);
                    }
                }
            });
            
            // The scale tween has the same duration but no ease and no callback.
            item.transform.DOScale(targetScale, duration);
        }
    }

    /// <summary>
    /// アイテムデータをセットする
    /// </summary>
    /// <param name="item"></param>
    void SetItemData(GameObject item)
    {
        // Only objects that just entered the start or end slot are refilled; the rest keep their
        // data.
        if (IsStartPos(item.GetComponent<CharaListItem>().pos))
        {
            // Wrapped into the list; with 10 entries, mDataIndex -2 gives -2 and then 8.
            int index = mDataIndex % mItemDataList.Count;

            if (index < 0)
            {
                index = mItemDataList.Count + index;
            }

            SetItemData(item, mItemDataList[index], item.GetComponent<CharaListItem>().pos);
        }

        if (IsEndPos(item.GetComponent<CharaListItem>().pos))
        {
            // The end slot's entry is six behind the start slot's; mDataIndex 3 with 10 entries
            // gives -3 and then 7.
            int index = (mDataIndex - 6) % mItemDataList.Count;

            if (index < 0)
            {
                index = mItemDataList.Count + index;
            }

            SetItemData(item, mItemDataList[index], item.GetComponent<CharaListItem>().pos);
        }
    }

    /// <summary>
    /// アイテムデータする
    /// </summary>
    /// <param name="item"></param>
    /// <param name="data"></param>
    /// <param name="pos"></param>
    void SetItemData(GameObject item, ItemData data, Vector3 pos)
    {
        // The slot is stored with the data so later moves can tell which objects sit at the start
        // or end slot.
        item.GetComponent<CharaListItem>().pos = pos;
        item.GetComponent<CharaListItem>().data = data;
        item.transform.Find("img_icon").GetComponent<Image>().sprite = data.head;
        item.transform.Find("img_icon").GetComponent<Image>().SetNativeSize();
    }

    /// <summary>
    /// 移動終わり
    /// </summary>
    void OnMoveDone(GameObject item, Vector3 pos)
    {
        EnableButtons();
        mIsMoving = false;
        currentItem = item.GetComponent<CharaListItem>();
        // Held back while drag steps remain queued, so a long drag reports only the final
        // character; InitData's instant moves also report, since no steps are queued then.
        if (onValueChange != null && mMoveCount == 0)
        {
            onValueChange(currentItem);
        }
    }

    /// <summary>
    /// 座標が先頭座標かどうか
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    bool IsFrontPos(Vector3 pos)
    {
        return mPositions.IndexOf(pos) == 3;
    }

    /// <summary>
    /// 座標が開始座標かどうか
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    bool IsStartPos(Vector3 pos)
    {
        return mPositions.IndexOf(pos) == 0;
    }

    /// <summary>
    /// 座標が終了座標かどうか
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    bool IsEndPos(Vector3 pos)
    {
        return mPositions.IndexOf(pos) == mPositions.Count - 1;
    }

    /// <summary>
    /// ボタンを押せるようにする
    /// </summary>
    void EnableButtons()
    {
        btn_up.enabled = true;
        btn_down.enabled = true;
    }

    /// <summary>
    /// ボタンを押せないようにする
    /// </summary>
    void DisableButtons()
    {
        btn_up.enabled = false;
        btn_down.enabled = false;
    }

    public void OnPointDown()
    {
        mStartPos = Input.mousePosition;
        mIsPress = true;
    }

    public void OnPointUp()
    {
        mIsPress = false;
    }

    private void Update()
    {
        if (mIsPress)
        {

            // Each time the pointer travels mMinMoveDis vertically from the anchor, one step is
            // counted and the anchor moves, so dragging up three tenths of the screen height
            // queues three Up steps.
            if (mMinMoveDis <= Mathf.Abs(Input.mousePosition.y - mStartPos.y))
            {
                if (Input.mousePosition.y - mStartPos.y > 0)
                {
                    mMoveCount++;
                }
                else
                {
                    mMoveCount--;
                }
                mStartPos = Input.mousePosition;
            }
        }
    }

    IEnumerator _MultiMove()
    {
        while (true)
        {
            // Takes one queued step at a time, and only after the previous move finished. The
            // count changes before Up or Down runs, so after the last step OnMoveDone sees 0 and
            // reports the selection.
            if (mMoveCount != 0 && !mIsMoving)
            {
                if (mMoveCount > 0)
                {
                    mMoveCount--;
                    Up();
                }
                else
                {
                    mMoveCount++;
                    Down();
                }
            }

            yield return null;
        }
    }
}
