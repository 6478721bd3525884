/// <summary>
/// CRI Atom の効果音.
/// </summary>
public class MUCRIAudioSE : MUCRIAudio<MUCRIAudioSE>
{
}
