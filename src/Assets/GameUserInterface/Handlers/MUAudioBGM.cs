// BGM
public class MUAudioBGM : MUAudio<MUAudioBGM> {
}
