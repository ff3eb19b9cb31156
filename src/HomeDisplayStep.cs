/// <summary>
/// ホーム画面の表示ステップ
/// </summary>
public enum HomeDisplayStep
{
    ModelSpeaking = 1,
    Achievement = 2,
    PRStatus = 3,
}
