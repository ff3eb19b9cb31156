/*
 * Brings the device's downloaded files into line with the server. Download builds a GameObject
 * carrying this component and runs DownloadProcess on it. That run fetches and saves both server
 * lists (CSV list, then asset list) and queues changed files. It then deletes files absent from
 * both server lists, downloads the queue in order, and finally replaces the client lists with the
 * server lists and publishes the combined rows to VersionCSV.versionCSV. A failure calls
 * error(name, message) and ends the run; success reports progress 1 and calls complete; either way
 * the GameObject is destroyed. The client list files written here are what APILogic hashes into
 * its resource_version header.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CSV;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace GarraRel
{
    /// <summary>
    /// コンテンツダウンロード
    /// サーバーのバージョンリスト（CSV用・アセット用）とクライアントのバージョンリストを比較し、
    /// 変更のあったファイルだけを SERVER_DOWNLOAD_PATH からダウンロードして CLIENT_ASSETBUNDLES_PATH に保存する。
    /// 1ファイル完了ごとにクライアント側のバージョンリストを書き出すので、中断しても次回は続きから再開する。
    /// </summary>
    public class DownloadingManager : MonoBehaviour
    {
        // サーバー側のパス（SERVER_DOWNLOAD_PATH からの相対パス）
        public const string SERVER_VERSION_CSV = "version.csv";
        public const string SERVER_RESOURCE_VERSION_CSV = "resource_version.csv";
        /// <summary>
        /// Every queued file, CSV or bundle, is fetched from this server folder and saved under the
        /// same FileName below CLIENT_ASSETBUNDLES_PATH.
        /// </summary>
        public const string SERVER_ASSETBUNDLES_DIR = "assetbundles/";

        /// <summary>
        /// Header row for the client lists WriteVersionList produces, naming the columns in the
        /// order it writes the values.
        /// </summary>
        const string CSV_HEADER = "ID,FileName,FileSize,IsAssetBundle,IsCSV,HashCode";

        UnityAction complete;
        UnityAction<float> progress;
        UnityAction<string, string> error;

        /// <summary>
        /// Returns at once; the callbacks are stored on the new component and invoked later from
        /// its coroutine.
        /// </summary>
        public static void Download(UnityAction complete, UnityAction<float> progress, UnityAction<string, string> error)
        {
            var manager = new GameObject("DownloadingManager").AddComponent<DownloadingManager>();
            manager.complete = complete;
            manager.progress = progress;
            manager.error = error;
            manager.StartCoroutine(manager.DownloadProcess());
        }

        static string ServerListName(DownloadingFileTypeEnum type)
        {
            return type == DownloadingFileTypeEnum.CSV ? SERVER_VERSION_CSV : SERVER_RESOURCE_VERSION_CSV;
        }

        static string ClientServerListPath(DownloadingFileTypeEnum type)
        {
            return type == DownloadingFileTypeEnum.CSV ? PathConstant.CLIENT_SERVER_VERSION_CSV : PathConstant.CLIENT_SERVER_RESOURCE_VERSION_CSV;
        }

        static string ClientListPath(DownloadingFileTypeEnum type)
        {
            return type == DownloadingFileTypeEnum.CSV ? PathConstant.CLIENT_CLIENT_VERSION_CSV : PathConstant.CLIENT_CLIENT_RESOURCE_VERSION_CSV;
        }

        /// <summary>
        /// CsvContext throws FormatException on a bad row or a missing required column; each caller
        /// here catches it.
        /// </summary>
        public static List<VersionCSVStructure> ReadVersionList(byte[] bytes)
        {
            using (var reader = new StreamReader(new MemoryStream(bytes)))
            {
                return new List<VersionCSVStructure>(new CsvContext().Read<VersionCSVStructure>(reader));
            }
        }

        static List<VersionCSVStructure> ReadClientList(string path)
        {
            // No client list yet means every server entry counts as changed, so the first run
            // downloads everything.
            if (!FileManager.Exists(path))
            {
                return new List<VersionCSVStructure>();
            }
            try
            {
                return ReadVersionList(File.ReadAllBytes(path));
            }
            catch (System.Exception)
            {
                // 壊れたリストは全ダウンロード扱い
                return new List<VersionCSVStructure>();
            }
        }

        static void WriteVersionList(string path, IEnumerable<VersionCSVStructure> list)
        {
            // Lines end in a bare '\n', which ReadRows accepts as well as "\r\n".
            var sb = new StringBuilder(CSV_HEADER).Append('\n');
            foreach (var v in list)
            {
                sb.Append(v.ID).Append(',').Append(v.FileName).Append(',').Append(v.FileSize).Append(',')
                  .Append(v.IsAssetBundle).Append(',').Append(v.IsCSV).Append(',').Append(v.HashCode).Append('\n');
            }
            SaveFile(path, Encoding.UTF8.GetBytes(sb.ToString()));
        }

        static void SaveFile(string path, byte[] bytes)
        {
            // Missing parent folders are created first, since File.WriteAllBytes does not create
            // them; an existing file is overwritten.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// サーバーのリストのうち、クライアントにない・ハッシュが違う・ファイルが消えているものを返す
        /// </summary>
        public static List<VersionCSVStructure> GetChangedFiles(List<VersionCSVStructure> serverList, List<VersionCSVStructure> clientList, string folder)
        {
            var changed = new List<VersionCSVStructure>();
            foreach (var s in serverList)
            {
                // Server rows without a FileName are never queued.
                if (string.IsNullOrEmpty(s.FileName))
                {
                    continue;
                }
                var c = clientList.Find(_c => _c.FileName == s.FileName);
                // Example: server a.bundle has hash X; a client row with hash X and the file on
                // disk means skip, hash Y means queue, and a deleted file means queue even with
                // hash X. Passing a null folder skips the disk check.
                if (c == null || c.HashCode != s.HashCode || (folder != null && !FileManager.Exists(folder + s.FileName)))
                {
                    changed.Add(s);
                }
            }
            return changed;
        }

        IEnumerator DownloadProcess()
        {
            string folder = PathConstant.CLIENT_ASSETBUNDLES_PATH;
            // Without a server path the run fails before any request, reporting the version list's
            // name.
            if (string.IsNullOrEmpty(PathConstant.SERVER_DOWNLOAD_PATH))
            {
                Fail(SERVER_VERSION_CSV, "download path is not set");
                yield break;
            }

            // CSV comes first, so CSV files are queued, and downloaded, before asset files.
            var types = new[] { DownloadingFileTypeEnum.CSV, DownloadingFileTypeEnum.Assets };
            var serverLists = new Dictionary<DownloadingFileTypeEnum, List<VersionCSVStructure>>();
            var serverBytes = new Dictionary<DownloadingFileTypeEnum, byte[]>();
            var clientLists = new Dictionary<DownloadingFileTypeEnum, List<VersionCSVStructure>>();
            var queue = new List<KeyValuePair<DownloadingFileTypeEnum, VersionCSVStructure>>();

            // 1. サーバーのバージョンリストを取得して比較
            foreach (var type in types)
            {
                var request = UnityWebRequest.Get(PathConstant.SERVER_DOWNLOAD_PATH + ServerListName(type));
                yield return request.SendWebRequest();
                // Anything but a 200 reply without a transport error fails the whole run at this
                // list.
                if (!IsSuccess(request))
                {
                    Fail(ServerListName(type), ErrorMessage(request));
                    yield break;
                }
                byte[] bytes = request.downloadHandler.data;
                request.Dispose();
                List<VersionCSVStructure> serverList;
                try
                {
                    serverList = ReadVersionList(bytes);
                }
                catch (System.Exception e)
                {
                    Fail(ServerListName(type), e.Message);
                    yield break;
                }
                // The raw server list is stored before any file is fetched, so the device keeps
                // the latest server list even if the run stops later.
                SaveFile(ClientServerListPath(type), bytes);
                serverBytes[type] = bytes;
                serverLists[type] = serverList;
                clientLists[type] = ReadClientList(ClientListPath(type));
                foreach (var file in GetChangedFiles(serverList, clientLists[type], folder))
                {
                    queue.Add(new KeyValuePair<DownloadingFileTypeEnum, VersionCSVStructure>(type, file));
                }
            }

            // 2. サーバーから消えたファイルを削除
            foreach (var type in types)
            {
                // ToArray gives a copy to loop over, because matching rows are removed from the
                // list inside the loop.
                foreach (var c in clientLists[type].ToArray())
                {
                    // A file is checked against both server lists, so one that moved from the CSV
                    // list to the asset list, or back, is kept.
                    if (!serverLists[DownloadingFileTypeEnum.CSV].Exists(_s => _s.FileName == c.FileName)
                        && !serverLists[DownloadingFileTypeEnum.Assets].Exists(_s => _s.FileName == c.FileName))
                    {
                        // Any open copy of the bundle is unloaded first, keeping assets already
                        // taken from it, before its file is deleted.
                        AssetBundlePool.Remove(c.FileName, false);
                        if (!string.IsNullOrEmpty(c.FileName) && FileManager.Exists(folder + c.FileName))
                        {
                            FileManager.DeleteFile(folder + c.FileName);
                        }
                        clientLists[type].Remove(c);
                    }
                }
            }

            // 3. 変更分をダウンロード（進捗はファイルサイズで按分、サイズ不明なら1件=1）
            long total = 0, done = 0;
            // Example: queued sizes 300, 700 and 0 give total 300 + 700 + 1 = 1001.
            foreach (var q in queue)
            {
                total += Weight(q.Value);
            }
            if (progress != null)
            {
                progress(0f);
            }
            foreach (var q in queue)
            {
                var file = q.Value;
                long weight = Weight(file);
                var request = UnityWebRequest.Get(PathConstant.SERVER_DOWNLOAD_PATH + SERVER_ASSETBUNDLES_DIR + file.FileName);
                // Not yielded on directly, so the loop below can report partial progress each
                // frame.
                request.SendWebRequest();
                while (!request.isDone)
                {
                    // Example: with done = 300 and the 700-byte file half fetched, 300 + 350 = 650
                    // of 1001 gives about 0.65.
                    Report(done + (long)(weight * request.downloadProgress), total);
                    yield return null;
                }
                if (!IsSuccess(request))
                {
                    Fail(file.FileName, ErrorMessage(request));
                    yield break;
                }
                // Any open bundle of this name is unloaded before its file is overwritten, so the
                // next open reads the new file.
                AssetBundlePool.Remove(file.FileName, false);
                SaveFile(folder + file.FileName, request.downloadHandler.data);
                request.Dispose();

                var clientList = clientLists[q.Key];
                // The server's row, hash included, replaces the old entry, so GetChangedFiles
                // matches it on the next run.
                clientList.RemoveAll(_c => _c.FileName == file.FileName);
                clientList.Add(file);
                WriteVersionList(ClientListPath(q.Key), clientList);

                done += weight;
                Report(done, total);
            }

            // 4. クライアントのバージョンリストをサーバーのリストと同じファイルにする
            var all = new List<VersionCSVStructure>();
            foreach (var type in types)
            {
                // The server's bytes are written as they came rather than through
                // WriteVersionList, so the client lists become byte-for-byte copies, including
                // rows skipped for a blank FileName.
                SaveFile(ClientListPath(type), serverBytes[type]);
                all.AddRange(serverLists[type]);
            }
            // The combined rows, CSV entries then asset entries, are published only when the whole
            // run succeeds.
            VersionCSV.versionCSV = all;

            if (progress != null)
            {
                progress(1f);
            }
            if (complete != null)
            {
                complete();
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// SERVER_DOWNLOAD_PATH + serverPath を取得して savePath に保存する（失敗は警告のみ）
        /// </summary>
        public static IEnumerator DownloadFile(string serverPath, string savePath)
        {
            // With no server path this returns without saving or logging anything.
            if (string.IsNullOrEmpty(PathConstant.SERVER_DOWNLOAD_PATH))
            {
                yield break;
            }
            // The using block disposes the request once the reply has been handled, on success or
            // failure.
            using (var request = UnityWebRequest.Get(PathConstant.SERVER_DOWNLOAD_PATH + serverPath))
            {
                yield return request.SendWebRequest();
                if (IsSuccess(request))
                {
                    SaveFile(savePath, request.downloadHandler.data);
                }
                else
                {
                    Debug.LogWarning("Download error " + serverPath + ": " + ErrorMessage(request));
                }
            }
        }

        static long Weight(VersionCSVStructure file)
        {
            // A size of 0 or less counts as 1, so such a file still moves the progress bar.
            return file.FileSize > 0 ? file.FileSize : 1;
        }

        static string ErrorMessage(UnityWebRequest request)
        {
            // With no transport error the status code is reported, as in "HTTP 404".
            return string.IsNullOrEmpty(request.error) ? "HTTP " + request.responseCode : request.error;
        }

        static bool IsSuccess(UnityWebRequest request)
        {
            // Exactly 200 counts as success; any other status, even another 2xx, is a failure.
            return string.IsNullOrEmpty(request.error) && request.responseCode == 200;
        }

        void Report(long current, long total)
        {
            if (progress != null)
            {
                // An empty queue gives total 0 and reports 1; otherwise the ratio is clamped to
                // 0..1.
                progress(total > 0 ? Mathf.Clamp01((float)current / total) : 1f);
            }
        }

        void Fail(string name, string message)
        {
            Debug.LogError("Download error " + name + ": " + message);
            if (error != null)
            {
                error(name, message);
            }
            // Destroying the GameObject also stops its coroutine; callers still yield break right
            // after.
            Destroy(gameObject);
        }
    }
}
