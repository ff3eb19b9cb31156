// The rules the screens rest on that run without a server: half-width replacement, the CSV reader
// and the master-data look-ups (input validation is tested through its dialogs in HomeTests and OtherMenuTests).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using CSV;
using Custom.Replace;
using Xunit;

public class RuleTests : IDisposable
{
    public void Dispose() => GarraRel.AssetManager.DisposeAllAssetBundle();   // the next device must not see this test's bundle

    const string Characters = "id,name,cv_name\n1,ハル,ゆい\n2,アキ,かな\n";
    const string Voices = "id,m_character_id,line,m_voice_play_condition_id,play_position,assetbundle_name,file_name\n"
        + "11,1,\"おはよう、今日も\"\"いい日\"\"\",7,0.5,voice_chara01.assetbundle,v11\n12,1,こんにちは,7,,voice_chara01.assetbundle,v12\n"
        + "13,1,ようこそ,1,,voice_chara01.assetbundle,v13\n21,2,やあ,8,,voice_chara02.assetbundle,v21\n";
    const string Motions = "id,m_character_id,name,display_name,is_pr\n11,1,aha,うなずく,1\n12,1,idle,,0\n21,2,aha,うなずく,1\n";

    // A device with only a "csv" bundle built from these tables (no server).
    static GameRun Device()
    {
        var g = new GameRun(launch: false);
        GarraRel.AssetManager.DisposeAllAssetBundle();
        var dir = Path.Combine(g.DataPath, "AssetBundles");
        Directory.CreateDirectory(dir);
        using (var zip = ZipFile.Open(Path.Combine(dir, "csv"), ZipArchiveMode.Create))
            foreach (var (name, csv) in new[] { ("m_character", Characters), ("m_voice", Voices), ("m_character_motion", Motions) })
                using (var w = new StreamWriter(zip.CreateEntry(name + ".csv").Open())) w.Write(csv);
        return g;
    }

    // The script form's fields are made half-width when their editing ends.
    [Fact]
    public void ExtensionReplace_ToHalf()
    {
        Assert.Equal("ABc 123あ", "ＡＢｃ　１２３あ".ToHalf());
    }

    // A gacha card's line is cut by its width (a half-width character counts 0.6) and ends in "...".
    [Fact]
    public void OverFormatterDetail_CutsByWidth()
    {
        Assert.Equal("abcdefghijklmno...", Utility.OverFormatterDetail("abcdefghijklmnopqrstuvwxyz", 10));
    }

    // Header names the properties; quoted cells keep commas and quotes; blank cells keep defaults; a required column must be there.
    [Fact]
    public void CsvContext_ReadsByHeader()
    {
        static T[] Read<T>(string csv) where T : new() => new CsvContext().Read<T>(new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(csv)))).ToArray();
        var voices = Read<MVoiceCSVStructure>("\uFEFFfile_name,ID,m_character_id,line,play_position,unknown,assetbundle_name\r\nv1,5,2,\"a,b \"\"c\"\"\nd\",0.25,x,ab\r\n\r\nv2,6,2,e,,,ab\r\n");
        Assert.Equal(2, voices.Length);
        Assert.Equal((5, 2, "a,b \"c\"\nd", 0.25f, "v1"), (voices[0].id, voices[0].m_character_id, voices[0].line, voices[0].play_position, voices[0].file_name));
        Assert.Equal((6, 0f), (voices[1].id, voices[1].play_position));
        Assert.Throws<FormatException>(() => Read<MVoiceCSVStructure>("id,line,assetbundle_name,file_name\n1,a,ab,v1\n"));   // no m_character_id
        Assert.Throws<FormatException>(() => Read<MNgWordCSVStructure>("id,name\n1,\n"));   // name must not be empty
        Assert.Throws<FormatException>(() => Read<MNgWordCSVStructure>("id,name\nx,a\n"));
    }

    [Fact]
    public void CSVManager_LookUps()
    {
        using var g = Device();
        var m = CSVManager.Ins;
        Assert.Equal("アキ", m.GetCharacter(2).name);
        Assert.Null(m.GetCharacter(3));
        Assert.Equal("v12", m.GetVoice(12).file_name);
        Assert.Null(m.GetVoice(99));
        Assert.Equal(new[] { 11, 12 }, m.GetVoicesByCondition(1, 7).Select(v => v.id));
        Assert.Empty(m.GetVoicesByCondition(2, 7));
        Assert.Empty(m.GetVoicesByCondition(9, 7));
        Assert.Contains(m.GetVoiceByCondition(1, 7).id, new[] { 11, 12 });
        Assert.Null(m.GetVoiceByCondition(2, 7));
        Assert.Equal(13, m.GetRandomCharaVoiceByCondition(1).id);
        Assert.Null(m.GetRandomCharaVoiceByCondition(2));
        Assert.Equal(new[] { 11, 12, 13 }, m.VoiceDicByCharacterId[1].Select(v => v.id));
        Assert.Equal(new[] { 11 }, m.GetPrCharacterMotionList(1).Select(x => x.id));
        Assert.Equal("aha", m.CharacterMotionDic[21].name);
        Assert.Empty(m.GiftList);   // a table the bundle lacks stays empty
    }
}
