// Launch, content download, title, clear cache and the server answers the game handles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStub;
using GarraRel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

/// <summary>
/// Drives a running game against the local stub server through the splash, download and title
/// scenes, and checks scene sequences, the server's request log, files under the game's data path
/// and on-screen text. The server is static and shared by all tests, and its request log keeps
/// growing, so tests record the log length before an action and compare only what comes after.
/// Where ServerAnswers and FirstLaunch set the server's one-shot knobs, a finally block puts them
/// back to zero. Scenes, AtTitle and SendMigration give every test the same way to wait for the
/// title and send one migration request.
/// </summary>
public class LaunchTests
{
    /// <summary>
    /// Aliases of HomeTests' paths, so the dialog and title roots are defined in one place. Mig is
    /// the migration dialog's frame, and field names are appended to it.
    /// </summary>
    const string Dialogs = HomeTests.Dialogs, Title = HomeTests.Title;
    const string Mig = Dialogs + "UIMigrationDlg(Clone)/Frame/", Screen = "Canvas/UIContentsDownload(Clone)/";
    static GameServer S => GameRun.Server;
    /// <summary>
    /// This is read again on every access, because the active scene changes while frames run.
    /// </summary>
    static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    // Runs frames until `until` holds, noting each scene the game passes through.
    static List<string> Scenes(Func<bool> until, double seconds = 60)
    {
        // Only transitions are recorded. A scene is added when it differs from the last entry, so
        // many frames in Game give one "Game", while Splash, then Download, then Game give three
        // entries.
        var seen = new List<string>();
        // The scene is noted before until() runs, so the frame where the condition turns true is
        // still recorded. RunUntil's result is ignored, so the list comes back even if `seconds`
        // runs out first.
        Simulation.RunUntil(() => { if (seen.LastOrDefault() != Scene) seen.Add(Scene); return until(); }, seconds);
        return seen;
    }

    /// <summary>
    /// Requiring both the Game scene and the version label means the title's UI has rendered, not
    /// just that the scene has loaded.
    /// </summary>
    static bool AtTitle(GameRun g) => Scene == "Game" && g.Show().Contains("Ver.1.0.0");

    // The title's migration dialog with an id and password (well-formed by default: the request the server answers below come to).
    static void SendMigration(GameRun g, string password = "abcdef")
    {
        // The user id is fixed and only the password varies. That is enough for the length check
        // in the title test.
        g.Do("click " + Title + "MigrationBtn");
        g.Do("type " + Mig + "UserID 123456789");
        g.Do("type " + Mig + "PassWord " + password);
        g.Do("click " + Mig + "OkButton");
    }

    [Fact]
    public void Launch_WithContentPlaysAWelcomeVoiceAndShowsTheTitle()
    {
        using var g = new GameRun();
        string splashVoice = null;
        // ??= keeps the first voice heard during the splash. On this first run nothing must play.
        Scenes(() => { if (Scene == "SplashScreen") splashVoice ??= Voice; return AtTitle(g); });
        Assert.Null(splashVoice);   // no content yet: no voice
        Assert.Equal($"http://127.0.0.1:{S.Port}/res/", PathConstant.SERVER_DOWNLOAD_PATH);

        // sent marks where the log stood. On relaunch the content is already on disk, so the
        // Download scene is skipped and only one systeminfo with an empty body is sent.
        int sent = S.Log.Count;
        g.Relaunch();
        var scenes = Scenes(() => { if (Scene == "SplashScreen") splashVoice ??= Voice; return AtTitle(g); });
        Assert.Equal(new[] { "SplashScreen", "Game" }, scenes);
        Assert.Equal(new[] { "systeminfo {}" }, S.Log.Skip(sent));
        // The voice played at the splash must be one of those tied to the title condition.
        Assert.Contains(splashVoice, CSVManager.Ins.VoiceList.Where(v => v.m_voice_play_condition_id == ConditionConstants.SYSTEM_TITLE).Select(v => v.file_name));
        g.Do("wait 0.5");
        Assert.Equal("BGM01", SoundManager.Instance.bgmSource.clip.name);
    }

    [Fact]
    public void FirstLaunch_DownloadsWithProgressAndACharacterCarousel()
    {
        // Slowing each resource keeps the download screen up long enough to swipe the carousel and
        // to sample many percentages.
        S.ResourceDelayMs = 250;
        try
        {
            using var g = new GameRun();
            var shown = g.WaitFor("Downloading");
            Assert.Contains("CharacterContent3\n", shown);
            Assert.Contains("Name \"春野ハル\"\n          CV \"CV：見本ゆい\"\n          Body \"歌が大好きな元気っ子。\"", shown);
            Assert.Equal("BGM01", SoundManager.Instance.bgmSource.clip.name);
            var content = GameObject.Find(Screen + "PageScrollRect/Content").transform;
            var dots = GameObject.Find(Screen + "PageBatch").GetComponentsInChildren<Image>();
            // The pages start rotated, with 3 ahead of 1 and 2. A left swipe moves the first child
            // to the end: 3,1,2 becomes 1,2,3, and only the second page dot is then coloured.
            Assert.Equal(new[] { "CharacterContent3", "CharacterContent1", "CharacterContent2" }, content.Cast<Transform>().Select(t => t.name));

            g.Do("drag " + Screen + "PageScrollRect -300 0");   // swipe left: the next character
            g.Do("wait 0.5");
            Assert.Equal(new[] { "CharacterContent1", "CharacterContent2", "CharacterContent3" }, content.Cast<Transform>().Select(t => t.name));
            Assert.Equal(new[] { false, true, false }, dots.Select(d => d.color != Color.white));

            var percents = new List<int>();
            var text = GameObject.Find(Screen + "Downloading/Text").GetComponent<Text>();
            Scenes(() => { if (Scene == "Download") percents.Add(int.Parse(text.text.Split('　')[1].TrimEnd('%'))); return AtTitle(g); });
            // At least four different values prove real progress. Comparing with the sorted list
            // checks that the values never go down, and the last one must be 100.
            Assert.True(percents.Distinct().Count() > 3, string.Join(",", percents));
            Assert.Equal(percents.OrderBy(p => p), percents);
            Assert.Equal(100, percents.Last());
            var bundles = Directory.GetFiles(Path.Combine(g.DataPath, "AssetBundles")).Select(Path.GetFileName);
            // The files on disk must include these four, and may include more.
            Assert.Superset(new HashSet<string> { "csv", "voice_se.assetbundle", "voice_bgm.assetbundle", "voice_chara01.assetbundle" }, bundles.ToHashSet());
        }
        finally { S.ResourceDelayMs = 0; }
    }

    // A file that fails to download shows the network dialog; its OK downloads again and the launch goes on.
    [Fact]
    public void DownloadError_DialogThenDownloadsAgain()
    {
        using var g = new GameRun();
        // The path is broken only once the Download scene is running, so it is a download request
        // that fails.
        Assert.True(Simulation.RunUntil(() => Scene == "Download", 30));
        var resources = PathConstant.SERVER_DOWNLOAD_PATH;
        PathConstant.SERVER_DOWNLOAD_PATH = resources + "missing/";
        Assert.Contains("通信環境の良いところでお試しください。", g.WaitFor("DownloadErrorDlg"));
        // The good path is restored before OK, so the retry succeeds. The scene list then begins
        // at Download, which shows the retry stays in that scene.
        PathConstant.SERVER_DOWNLOAD_PATH = resources;
        g.Do("click Canvas/layer_dialog/DownloadErrorDlg/Frame/OkButton");
        Assert.Equal(new[] { "Download", "Game" }, Scenes(() => AtTitle(g)));
    }

    [Fact]
    public void Title_VersionBlinkingStartAndTheMigrationPasswordCheck()
    {
        using var g = new GameRun();
        Scenes(() => AtTitle(g));
        var title = g.Show();
        Assert.Contains("UserIdTxt \"\"", title);
        Assert.Contains("MigrationBtn <btn_migration> [button]", title);
        var start = GameObject.Find(Title + "StartBtn").GetComponent<Image>();
        var alphas = new List<float>();
        // Alpha is sampled over 75 frames. A minimum near a third, followed by a value above 0.9,
        // shows the button fading down and back up.
        for (int i = 0; i < 75; i++) { Simulation.Frame(); alphas.Add(start.color.a); }
        Assert.InRange(alphas.Min(), 0.33f, 0.36f);   // fades to a third in 1 s and back
        Assert.True(alphas.Skip(alphas.IndexOf(alphas.Min())).Max() > 0.9f);

        int sent = S.Log.Count;
        // A three-letter password is refused in the client. The log length does not change, so no
        // request was sent.
        SendMigration(g, "abc");
        Assert.Equal("パスワードは\\n6文字以上12文字以下で\\n入力してください。", g.ErrorBody());
        Assert.Equal(sent, S.Log.Count);
        g.Do("click " + Mig + "CloseButton");

        g.Do("click " + Title + "StartBtn");   // a new device starts by signing up: the terms come first
        g.WaitFor("UITermsDlg(Clone)");
    }

    [Fact]
    public void ClearCache_DeletesTheContentAndRestartsIntoTheDownload()
    {
        using var g = new GameRun();
        Scenes(() => AtTitle(g));
        var bundles = Path.Combine(g.DataPath, "AssetBundles");
        g.Do("click " + Title + "ClearCacheBtn");
        Assert.Contains("キャッシュをクリアしますか？", g.Show());
        // Files are confirmed present before OK, so finding the folder empty afterwards proves the
        // clear removed them.
        Assert.NotEmpty(Directory.GetFiles(bundles));
        g.Do("click " + Dialogs + "ClearCache/Frame/OkButton");
        Assert.Empty(Directory.GetFiles(bundles));
        // The version lists are deleted as well. Without them the restart downloads everything
        // again, passing through the Download scene.
        Assert.Empty(Directory.GetFiles(g.DataPath, "*version.csv"));
        Assert.Contains("キャッシュクリア完了", g.Show());
        g.Do("click " + Dialogs + "CacheClearComplete/Frame/OkButton");
        Assert.Equal(new[] { "SplashScreen", "Download", "Game" }, Scenes(() => AtTitle(g)));
        Assert.NotEmpty(Directory.GetFiles(bundles));
    }

    // Each way the game handles a server answer. Title answers come to the migration request; the
    // others to the launch's systeminfo. "http" is an HTTP error status; the server text of 1002/2001/3000/3001 is its title.
    [Theory]
    [InlineData("restart", "http500 1001 2003 2006 3000")]
    [InlineData("stay", "3001")]
    [InlineData("store", "2002")]
    [InlineData("contact", "1002")]
    [InlineData("silent", "2004")]
    [InlineData("error", "4005")]
    [InlineData("resend", "4005")]
    [InlineData("maintenance", "2001")]
    [InlineData("offline", "")]
    [InlineData("timeout", "")]
    public void ServerAnswers_ShowTheirDialogAndDoWhatTheGameSays(string path, string codes)
    {
        // Each code or case maps to the dialog object it must open and a text that dialog must
        // contain.
        var dialogs = new Dictionary<string, (string name, string text)>
        {
            ["http500"] = ("GeneralResponceError", "エラーコード:500"), ["1001"] = ("UserUndefinedDlg", "引き継ぎ済みのアカウントです。"),
            ["1002"] = ("UserBanDlg", "ご利用停止"), ["2001"] = ("MaintenanceDlg", "メンテナンス中"), ["2002"] = ("AppUpdate", "新しいバージョンがあります。"),
            ["2003"] = ("ResourceDownloadDlg", "コンテンツの更新があるため"), ["2006"] = ("ApiTokenErrorDlg", "予期しないエラーが発生しました。"),
            ["3000"] = ("RestartSystemDlg", "お知らせ"), ["3001"] = ("ServerRestartDlg", "お知らせ"), ["4005"] = ("GeneralErrorDlg", "エラーコード:4005"),
            ["offline"] = ("ErrorDlg", "インターネットに接続してください。"), ["timeout"] = ("ErrorDlg", "通信環境の良いところでお試しください。"),
        };
        // resend shares 4005 with error. Sent at launch, the answer leads to a resend, while as a
        // migration answer it reaches the caller's error handler.
        bool atLaunch = path is "resend" or "maintenance" or "offline" or "timeout";
        // With no codes the path itself is the key (offline, timeout). restart runs one fresh game
        // for each of its five codes.
        foreach (var code in codes == "" ? new[] { path } : codes.Split(' '))
        {
            using var g = new GameRun();
            Scenes(() => AtTitle(g));
            // A known id is set after the title is reached, so the restart case can tell whether
            // 1001 cleared it.
            SystemConstant.DeviceID = "a-known-device";   // 1001 forgets it
            int before = S.Log.Count;
            try
            {
                // Each case arms one knob. "http500" becomes NextHttp 500 through Substring(4),
                // timeout delays the reply 11000 ms, offline sets the environment flag, and any
                // other code becomes NextCode.
                if (code.StartsWith("http")) S.NextHttp = int.Parse(code.Substring(4));
                else if (code == "timeout") S.NextDelayMs = 11000;
                else if (code == "offline") Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
                else S.NextCode = int.Parse(code);
                if (atLaunch) g.Relaunch(); else SendMigration(g);
                if (path == "silent")
                {
                    Assert.True(Simulation.RunUntil(() => Scene == "SplashScreen", 10));
                    Scenes(() => AtTitle(g));
                    // With 2004 the game goes back to the splash without a dialog. The log must
                    // hold exactly the migration followed by a new systeminfo.
                    Assert.Equal(new[] { "player/migration", "systeminfo" }, S.Log.Skip(before).Select(l => l.Split(' ')[0]));
                    Assert.DoesNotContain("Dlg", g.Show());
                    Assert.Equal($"http://127.0.0.1:{S.Port}/api/", PathConstant.SERVER_PATH);   // the reply's review_url
                    continue;
                }
                var (name, text) = dialogs[code];
                var shown = g.WaitFor(name, 15);
                // The text from the dialog's name onward is kept, so the expected text must appear
                // inside that dialog and not elsewhere on screen.
                shown = shown.Substring(shown.IndexOf(name));
                Assert.Contains(text, shown);
                if (path == "maintenance")   // no way on; a voice of condition 2
                {
                    Assert.DoesNotContain("[button]", shown);
                    Assert.Contains(Voice, CSVManager.Ins.VoiceList.Where(v => v.m_voice_play_condition_id == ConditionConstants.SYSTEM_MAINTENANCE).Select(v => v.file_name));
                    continue;
                }
                // The offline flag is lifted before OK, yet the offline case still expects no
                // logged request. So OK alone sends nothing there.
                Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
                int sent = S.Log.Count;
                // Dialogs raised at launch sit under layer_dialog, and those raised at the title
                // sit under Dialogs.
                g.Do("click " + (atLaunch ? "Canvas/layer_dialog/" : Dialogs) + name + "/Frame/OkButton");
                switch (path)
                {
                    case "restart":
                        Assert.Equal(new[] { "SplashScreen", "Game" }, Scenes(() => AtTitle(g)));
                        // Only 1001 leaves the device id empty. The other restart codes keep it.
                        Assert.Equal(code == "1001" ? "" : "a-known-device", SystemConstant.DeviceID);
                        break;
                    case "stay":
                        Assert.DoesNotContain(name, g.Show());
                        // Dismissing the 3001 dialog leaves the stored system code at 0.
                        Assert.Equal(0, Api.Model.GetInstance.SYSTEM_INFO.system_code);
                        break;
                    case "store":
                        Assert.Equal("market://details?id=jp.co.zalvoto.koekatsu", Application.OpenedUrl);
                        Assert.True(Simulation.QuitRequested);
                        break;
                    case "contact":
                        Assert.Equal($"http://127.0.0.1:{S.Port}/res/contact.html", Application.OpenedUrl);
                        break;
                    case "error":   // the caller's error handler: the migration failed
                        Assert.Contains("引き継ぎ失敗しました。", g.WaitFor("MigrationDlg"));
                        break;
                    case "resend":  // systeminfo is sent again and the launch goes on
                        Assert.True(Simulation.RunUntil(() => AtTitle(g), 10));
                        // S.Log[sent] is the first request logged after OK.
                        Assert.Equal("systeminfo {}", S.Log[sent]);
                        break;
                    default:   // offline, timeout: only the dialog; the splash waits
                        Simulation.Run(3);
                        Assert.Equal("SplashScreen", Scene);
                        // Offline logs no request at all. Timeout logs the one delayed request,
                        // because the server received it even though the game stopped waiting.
                        Assert.Equal(code == "offline" ? before : before + 1, S.Log.Count);
                        break;
                }
            }
            finally { Environment.SetEnvironmentVariable("GAME_OFFLINE", null); S.NextCode = S.NextHttp = S.NextDelayMs = 0; }
        }
    }

    // One request after another at the title: a refused connection shows the network dialog and then the caller's
    // failure; a reply that comes just before the time-out, while the loading shows, is still taken; after a time-out
    // the next request (the sign-up) runs its own callbacks.
    [Fact]
    public void RefusedLateAndTimedOutRequests()
    {
        using var g = new GameRun();
        Scenes(() => AtTitle(g));
        var api = PathConstant.SERVER_PATH;
        // FreePort gives a port with no listener, so the connection is refused.
        PathConstant.SERVER_PATH = $"http://127.0.0.1:{GameServer.FreePort()}/";
        SendMigration(g);
        Assert.Contains("通信環境の良いところでお試しください。", g.WaitFor("ErrorDlg"));
        // The path is restored before OK, so the later requests reach the stub.
        PathConstant.SERVER_PATH = api;
        g.Do("click " + Dialogs + "ErrorDlg/Frame/OkButton");
        g.WaitFor("引き継ぎ失敗しました。");
        g.Do("click " + Dialogs + "MigrationDlg/Frame/OkButton");
        g.Do("click " + Mig + "CloseButton");

        // A 9.4 s delay must still be accepted, while the 11 s below must time out. The reply
        // shows its own dialog and not the network one.
        S.NextDelayMs = 9400;
        SendMigration(g);
        Assert.DoesNotContain("通信環境の良いところでお試しください。", g.WaitFor("GeneralErrorDlg", 15));
        g.Do("click " + Dialogs + "GeneralErrorDlg/Frame/OkButton");
        g.Do("click " + Dialogs + "MigrationDlg/Frame/OkButton");
        g.Do("click " + Mig + "CloseButton");

        S.NextDelayMs = 11000;
        SendMigration(g);
        g.WaitFor("通信環境の良いところでお試しください。", 15);
        g.Do("click " + Dialogs + "ErrorDlg/Frame/OkButton");
        g.Do("click " + Mig + "CloseButton");
        // Completing the sign-up after the time-out shows the next request's callbacks still run.
        HomeTests.SignUpToHome(g);
    }

    // Which files a download fetches: new, changed (hash) or missing on disk; unnamed rows are skipped.
    [Fact]
    public void DownloadVersionComparison()
    {
        // A unique temp folder. The trailing slash is needed because file paths are joined by
        // plain concatenation.
        var folder = Path.Combine(Path.GetTempPath(), "vc-" + Guid.NewGuid().ToString("N")) + "/";
        Directory.CreateDirectory(folder);
        try
        {
            // Only "same" and "changed" exist on disk, and "missing" does not.
            File.WriteAllText(folder + "same", "");
            File.WriteAllText(folder + "changed", "");
            var server = DownloadingManager.ReadVersionList(System.Text.Encoding.UTF8.GetBytes(
                "ID,FileName,FileSize,IsAssetBundle,IsCSV,HashCode\n1,same,10,1,0,aa\n2,changed,10,1,0,bb\n3,missing,10,1,0,cc\n4,new,10,1,0,dd\n5,,0,1,0,ee\n"));
            var client = DownloadingManager.ReadVersionList(System.Text.Encoding.UTF8.GetBytes(
                "ID,FileName,FileSize,IsAssetBundle,IsCSV,HashCode\n1,same,10,1,0,aa\n2,changed,10,1,0,b0\n3,missing,10,1,0,cc\n"));
            // Index 3 is row 4, so the rows keep their order. ID and hash stay strings, and size
            // is parsed to a number.
            Assert.Equal(("4", "dd", 10), (server[3].ID, server[3].HashCode, server[3].FileSize));
            // same: hash and file match, so it is skipped. changed: bb against b0, so it is
            // fetched. missing: the hash matches but there is no file, so it is fetched. new:
            // absent from the client list, so it is fetched. Row 5 has no name and is skipped.
            Assert.Equal(new[] { "changed", "missing", "new" }, DownloadingManager.GetChangedFiles(server, client, folder).Select(v => v.FileName));
            // With no folder the disk is not checked, so "missing" with a matching hash is not
            // fetched.
            Assert.Equal(new[] { "changed", "new" }, DownloadingManager.GetChangedFiles(server, client, null).Select(v => v.FileName));
        }
        finally { Directory.Delete(folder, true); }
    }
}
