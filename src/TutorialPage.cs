/// <summary>
/// Lists the tutorial pages, from Home through Exchange.
/// </summary>
public enum TutorialPage
{
    Home,
    HomeConversation,
    Gift,
    VoiceCollage,
    PRVoiceOrder,
    Gacha,
    Exchange,
}
