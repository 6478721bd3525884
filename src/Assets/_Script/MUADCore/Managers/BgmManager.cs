/// <summary>
/// アドベンチャーパートの BGM (再生・停止・音量は MUAudioBGM と同じ)
/// </summary>
public class BgmManager : MUAudioBGM
{
}
