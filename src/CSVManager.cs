/*
 * Holds the master data: each table is read once, when this component wakes, from the SoCsv of
 * the same name in the downloaded "csv" asset bundle (ResourcesManager.GetCSV), and is kept as
 * a list in file order and as dictionaries by id. A table that cannot be read stays empty and is
 * logged. The ...ByCondition look-ups match MVoiceCSVStructure.m_voice_play_condition_id against
 * the talk condition ids of ConditionConstants.
 */
using System.Collections.Generic;
using System.IO;
using CSV;
using UnityEngine;

public class CSVManager : SingleMonoBehaviour<CSVManager>
{
    public List<MCharacterCSVStructure> CharacterList { get; private set; }
    public Dictionary<int, MCharacterCSVStructure> CharacterDic { get; private set; }
    public List<MVoiceCSVStructure> VoiceList { get; private set; }
    public Dictionary<int, MVoiceCSVStructure> VoiceDic { get; private set; }
    /// <summary>キャラクターID → そのキャラクターのボイス（ボイスのないキャラクターは空リスト）</summary>
    public Dictionary<int, List<MVoiceCSVStructure>> VoiceDicByCharacterId { get; private set; }
    public Dictionary<int, MCharacterMotionCSVStructure> CharacterMotionDic { get; private set; }
    public List<MCharacterPositionCSVStructure> CharacterPositionList { get; private set; }
    /// <summary>キャラクターID → ボイ専の枠</summary>
    public Dictionary<int, MVoiceCollageFrameCSVStructure> VCFrameDic { get; private set; }
    /// <summary>ギフト（並び順＝ギフト枠の順）</summary>
    public List<MGiftItemCSVStructure> GiftList { get; private set; }
    public Dictionary<int, MGiftItemCSVStructure> GiftDic { get; private set; }
    public List<MProductCSVStructure> ProductList { get; private set; }
    public List<MNgWordCSVStructure> NgList { get; private set; }
    public Dictionary<int, MPrCSVStructure> PRDic { get; private set; }
    /// <summary>利用規約</summary>
    public List<GeneralCSVStructure> ConventionList { get; private set; }
    /// <summary>ヘルプ</summary>
    public List<GeneralCSVStructure> HelpList { get; private set; }

    List<MCharacterMotionCSVStructure> characterMotionList;

    void Awake()
    {
        // Tables are read in a fixed order; only VoiceDicByCharacterId depends on another table,
        // so it is built after both the character and voice tables.
        CharacterList = Read<MCharacterCSVStructure>("m_character");
        CharacterDic = ToDic(CharacterList);
        VoiceList = Read<MVoiceCSVStructure>("m_voice");
        VoiceDic = ToDic(VoiceList);
        VoiceDicByCharacterId = new Dictionary<int, List<MVoiceCSVStructure>>();
        // Seeding from the character table gives characters without voices an empty list, so a
        // known character id never misses.
        foreach (var character in CharacterList)
        {
            VoiceDicByCharacterId[character.id] = new List<MVoiceCSVStructure>();
        }
        foreach (var voice in VoiceList)
        {
            // Voices whose character is absent from m_character still get a group of their own.
            if (!VoiceDicByCharacterId.ContainsKey(voice.m_character_id))
            {
                VoiceDicByCharacterId[voice.m_character_id] = new List<MVoiceCSVStructure>();
            }
            VoiceDicByCharacterId[voice.m_character_id].Add(voice);
        }
        characterMotionList = Read<MCharacterMotionCSVStructure>("m_character_motion");
        CharacterMotionDic = ToDic(characterMotionList);
        CharacterPositionList = Read<MCharacterPositionCSVStructure>("m_character_position");
        VCFrameDic = new Dictionary<int, MVoiceCollageFrameCSVStructure>();
        // Keyed by character id, not row id; if two frames name the same character, the later row
        // in the file wins.
        foreach (var frame in Read<MVoiceCollageFrameCSVStructure>("m_voice_collage_frame"))
        {
            VCFrameDic[frame.m_character_id] = frame;
        }
        GiftList = Read<MGiftItemCSVStructure>("m_gift_item");
        GiftDic = ToDic(GiftList);
        ProductList = Read<MProductCSVStructure>("m_product");
        NgList = Read<MNgWordCSVStructure>("m_ng_word");
        PRDic = ToDic(Read<MPrCSVStructure>("m_pr"));
        ConventionList = Read<GeneralCSVStructure>("m_convention");
        HelpList = Read<GeneralCSVStructure>("m_help");
        // The flag is set only after every table has been read or replaced by an empty list.
        isInited = true;
    }

    static List<T> Read<T>(string csvName) where T : new()
    {
        try
        {
            // Any exception while fetching or parsing, including CsvContext's FormatException,
            // lands in the catch below, so one bad table does not stop the others.
            using (var reader = new StreamReader(new MemoryStream(ResourcesManager.Ins.GetCSV(csvName))))
            {
                return new List<T>(new CsvContext().Read<T>(reader));
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("CSV " + csvName + " could not be read: " + e.Message);
            return new List<T>();
        }
    }

    /// <summary>
    /// Rows sharing an id keep only the later one here, while the list still holds both; example:
    /// two rows with id 7 map 7 to the second.
    /// </summary>
    static Dictionary<int, T> ToDic<T>(List<T> list) where T : BaseCSVStructure
    {
        var dic = new Dictionary<int, T>();
        foreach (var row in list)
        {
            dic[row.id] = row;
        }
        return dic;
    }

    /// <summary>
    /// Returns null on a miss instead of throwing KeyNotFoundException.
    /// </summary>
    static T Find<T>(Dictionary<int, T> dic, int id) where T : class
    {
        T row;
        return dic.TryGetValue(id, out row) ? row : null;
    }

    static T PickRandom<T>(List<T> list) where T : class
    {
        // UnityEngine.Random.Range with ints excludes the upper bound, so every index is equally
        // likely: a count of 3 picks 0, 1 or 2; an empty list gives null.
        return list.Count > 0 ? list[Random.Range(0, list.Count)] : null;
    }

    /// <summary>キャラクター（なければnull）</summary>
    public MCharacterCSVStructure GetCharacter(int id)
    {
        return Find(CharacterDic, id);
    }

    /// <summary>ボイス（なければnull）</summary>
    public MVoiceCSVStructure GetVoice(int id)
    {
        return Find(VoiceDic, id);
    }

    /// <summary>ギフト（なければnull）</summary>
    public MGiftItemCSVStructure GetGift(int id)
    {
        return Find(GiftDic, id);
    }

    /// <summary>
    /// キャラクターの、条件に合うボイス。毎回新しいリストを返す（呼び出し側がAddRangeする）。
    /// </summary>
    public List<MVoiceCSVStructure> GetVoicesByCondition(int characterId, int conditionId)
    {
        List<MVoiceCSVStructure> voices;
        if (!VoiceDicByCharacterId.TryGetValue(characterId, out voices))
        {
            // An unknown character gives an empty list rather than null.
            return new List<MVoiceCSVStructure>();
        }
        // FindAll keeps file order and builds a new list each call.
        return voices.FindAll(voice => voice.m_voice_play_condition_id == conditionId);
    }

    /// <summary>キャラクターの、条件に合うボイスから1つ（なければnull）</summary>
    public MVoiceCSVStructure GetVoiceByCondition(int characterId, int conditionId)
    {
        return PickRandom(GetVoicesByCondition(characterId, conditionId));
    }

    /// <summary>全キャラクターの、条件に合うボイスから1つ（なければnull）</summary>
    public MVoiceCSVStructure GetRandomCharaVoiceByCondition(int conditionId)
    {
        // The pick is over every matching voice at once, so a character with more matching voices
        // is chosen more often.
        return PickRandom(VoiceList.FindAll(voice => voice.m_voice_play_condition_id == conditionId));
    }

    /// <summary>PRの依頼で選べるキャラクターのモーション（is_pr = 1）</summary>
    public List<MCharacterMotionCSVStructure> GetPrCharacterMotionList(int characterId)
    {
        // Results keep file order, and is_pr must equal exactly 1.
        return characterMotionList.FindAll(motion => motion.m_character_id == characterId && motion.is_pr == 1);
    }
}
