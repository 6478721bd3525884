/// <summary>
/// CRI Atom のボイス.
/// </summary>
public class MUCRIAudioVoice : MUCRIAudio<MUCRIAudioVoice>
{
}
