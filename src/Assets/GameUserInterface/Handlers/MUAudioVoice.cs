// ボイス
public class MUAudioVoice : MUAudio<MUAudioVoice> {
}
