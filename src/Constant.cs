/// <summary>
/// Sound identifiers for music, effects and debug categories; dialogs pass SoundSE names as strings
/// to PlaySE.
/// </summary>
public enum SoundBGM
{
    BGM01,
    BGM02,
    BGM03
}

public enum SoundSE
{
    SE01,
    SE02,
    SE03,
    SE04,
    SE05,
    SE06,
    SE07,
    SE08,
    SE09,
    SE10,
    SE11,
    SE12,
    SE13,
    SE14,
    SE15
}


public enum UISoundDebugType
{
    VOICE = 1,
    SE = 2,
    BGM = 3,
}
