/*
 * Holds the title splash until two conditions hold: a system-info request has reported back, and a
 * minimum display time has passed. Start sends the request through an added SystemInfoLogic and,
 * when the csv bundle exists, plays a random title voice whose return value replaces the 1.5 s
 * default. Update accumulates time and calls Proceed once. Proceed loads the download scene if
 * SetDLStatus was called and the game scene otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Api;

namespace Game
{
    public class SplashScreen : MonoBehaviour
    {
        private float time = 0f;
        private float displayTime = 1.5f;

        bool statusChecked = false;
        bool proceeded = false;
        bool needDL = false;

        void Awake()
        {
            GameObject uiRoot = GameObject.Find("UI Root");

            if (uiRoot != null)
            {
                // Just for safety. We have DontDestoryOnLoad logics but anyway.
                Destroy(uiRoot);
                Resources.UnloadUnusedAssets();
                GC.Collect();
            }
        }

        // Use this for initialization
        void Start()
        {
            CheckSystemStatus();
            // Play volice data
            if (CommonController.CheckIfAssetBundleExists("csv"))
            {
                var voiceData = CSVManager.Ins.GetRandomCharaVoiceByCondition(ConditionConstants.SYSTEM_TITLE);
                if (voiceData != null)
                {
                    // PlayVoice's return value becomes the minimum wait, so the splash lasts as
                    // long as that value instead of 1.5 s.
                    displayTime = SoundManager.Instance.PlayVoice(voiceData.id);
                }
            }

            CommonController.CheckForDevice(true);
        }

        // Update is called once per frame
        void Update()
        {
            this.time += Time.deltaTime;

            // proceeded stops the next scene from being loaded again on later frames.
            if (!this.proceeded && this.statusChecked && this.time >= this.displayTime)
            {
                Proceed();
            }
        }

        private void CheckSystemStatus()
        {
            SystemInfoLogic systemInfo = this.gameObject.AddComponent<SystemInfoLogic>();
            systemInfo.complete = StatusChecked;
            systemInfo.SendAPI();
        }

        private void StatusChecked()
        {
            this.statusChecked = true;
        }

        private void Proceed()
        {
            this.proceeded = true;

            if (this.needDL)
            {
                SceneLoader.Ins.LoadDownloadScene();
            }
            else
            {
                SceneLoader.Ins.unityAction = () => { CommonController.CheckForDevice(false); };
                SceneLoader.Ins.LoadGameScene();
            }
        }

        public void SetDLStatus()
        {
            this.needDL = true;
            // Also marks the status as checked, so the splash can move on to the download scene
            // even if StatusChecked is never called.
            this.statusChecked = true;
        }
    }
}
