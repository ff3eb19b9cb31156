/*
 * Idle heroine reaction state that records on entry when its next scan is due.
 */
using UnityEngine;

namespace StatusMachines
{
    /// <summary>
    /// ヒロイン絵文字むき〜
    /// </summary>
    public class StandByAction : UnitBaseAction
    {
        float mNextScanTime = 0;//次のスキャンする時間 =.=
        float mNextScanInterval = 5;//次のスキャンの間隔 =.=


        public StandByAction() : base()
        {
        }


        public override void OnEnter()
        {
            base.OnEnter();

            // With the default interval of 5, entering at Time.time 12 sets the next scan to 17.
            mNextScanTime = Time.time + mNextScanInterval;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// アイドルアニメーション遷移をするかどうか、
        /// </summary>
        private bool CheckChangeIdle()
        {
            //50％
            if (UnityEngine.Random.Range(0, 100) < 50)
            {
                // Integer Range excludes 100, so 50 of the 100 values return true.
                return true;
            }

            return false;
        }
    }

}
