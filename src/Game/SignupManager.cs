/*
 * Runs first-time sign-up as a chain of callbacks: terms dialog, then character selection, then a
 * name and birthday prompt, then a SignupLogic component added to the start-up panel that sends
 * the request. On completion it records tracking events, waits one frame on the panel's coroutine,
 * tells UIStartUpPanel that sign-up is done and clears the singleton, so the next Instance access
 * builds a fresh manager. Init must run first, because later steps use the stored panel.
 */
using UnityEngine;
using StartUp;
using Api;
using TALRORA;

namespace Game
{
    public class SignupManager : System.IDisposable
    {
        GameObject startUpPanel;

        string name;
        string birthday;
        /// <summary>
        /// Stays 1 until the player picks a character in the list panel.
        /// </summary>
        int m_character_id = 1;

        static SignupManager instance = null;

        private SignupManager() { }

        public static SignupManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SignupManager();
                }

                return instance;
            }
        }

        public void Init(GameObject startUpPanel)
        {
            this.startUpPanel = startUpPanel;

            DisplayTermsDialog();
        }

        void DisplayTermsDialog()
        {
            UITermsDlg termsDlg = UIManager.Instance.AddDialog<UITermsDlg>("Prefabs/StartUp/UITermsDlg");
            termsDlg.SetDialog(ShowCharacterSelectPage);
        }

        void ShowCharacterSelectPage()
        {
            // Display carterctor select panel
            UIManager.Instance.ShowPanel(UIPanelType.UICharaListPanel);
            // CurrentPanelObject is read right after ShowPanel, so this relies on ShowPanel having
            // made the character list the current panel.
            UICharaListPanel panel = UIManager.Instance.CurrentPanelObject.GetComponent<UICharaListPanel>();
            panel.ShowBtnsForSignUp(
                (int characterId) => {
                    m_character_id = characterId;
                    DisplayUserInfoPrompt();
                }
            );
        }

        void DisplayUserInfoPrompt()
        {
            // Display user info input
            UIUserInfoPromptDlg infoDialog = UIManager.Instance.AddDialog<UIUserInfoPromptDlg>("Prefabs/StartUp/UIUserInfoPromptDlg");
            infoDialog.SetCharacterId(m_character_id);
            infoDialog.callback = StartSignupProcess;
        }

        /// <summary>
        /// name and birthday are kept on the manager because OnSignUpComplete needs them for the
        /// tracking calls after the request finishes.
        /// </summary>
        void StartSignupProcess(string name, string birthday)
        {
            this.name = name;
            this.birthday = birthday;

            SignupLogic signUp = startUpPanel.AddComponent<SignupLogic>();
            signUp.name = name;
            signUp.birthday = birthday;
            signUp.m_character_id = m_character_id;
            signUp.complete = OnSignUpComplete;
            signUp.needResend = true;
            signUp.SendAPI();
        }

        void OnSignUpComplete()
        {
            AdjustTrackPoint.UserRegister(name, birthday);
            AdjustTrackPoint.ClearTutorial(m_character_id);

            startUpPanel.GetComponent<UIStartUpPanel>().StartCoroutine(DelaySigninLogic());
        }

        System.Collections.IEnumerator DelaySigninLogic()
        {
            // Waiting one frame makes the panel's OnSignUpComplete run on the next frame instead
            // of inside the SignupLogic completion callback.
            yield return null;

            startUpPanel.GetComponent<UIStartUpPanel>().OnSignUpComplete();
            Dispose();
        }

        public void Dispose()
        {
            // Only the static reference is dropped; the panel and the added SignupLogic component
            // are left as they are.
            instance = null;
        }
    }
}
