// 効果音
public class MUAudioSE : MUAudio<MUAudioSE> {
}
