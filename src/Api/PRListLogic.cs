/*
 * Requests the PR voice list from pr/list. APICallback collects the resource codes of entries
 * whose detail has status 1 and hands them to UnpackedAssetDownloader in one call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Api
{
    /// <summary>
    /// PR活用で使われる音声一覧
    /// </summary>
    public class PRListLogic : APILogic
    {
        protected override void SetAPI()
        {
            apiPath = "pr/list";
        }

        public override void APICallback(string content)
        {
            // Reads the shared Model rather than content, so it relies on the response having been
            // parsed into that Model already.
            var prVoiceList = Model.GetInstance.UPDATE_INFO.player_pr_voice_list;

            List<string> downloadSoundIds = new List<string>();
            for (int i = 0; i < prVoiceList.Count; ++i)
            {
                // Entries without detail are skipped, and an empty result still reaches the
                // downloader.
                if (prVoiceList[i].detail != null)
                {
                    if (prVoiceList[i].detail.status == 1)
                    {
                        downloadSoundIds.Add(prVoiceList[i].detail.resource_code);
                    }
                }
            }
            UnpackedAssetDownloader.Ins.LoadOrDownloadSounds(downloadSoundIds);
        }
    }
}
