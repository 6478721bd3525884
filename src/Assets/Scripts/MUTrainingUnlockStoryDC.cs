/*
 * Creates a dialog from its prefab. SetContent places the given text between two fixed lines and
 * plays the sound effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUTrainingUnlockStoryDC : MUDialogContent
{
    [SerializeField] AudioClip _se;
    [SerializeField] MUAudioSE _audioSE;
    [SerializeField] UnityEngine.UI.Text _text;

    public static MUTrainingUnlockStoryDC GetContent()
    {
        return MUTrainingUnlockStoryDC.InstantiateAndGetComponent<MUTrainingUnlockStoryDC>("Dialog/MUTrainingUnlockStoryDC");
    }

    public void SetContent(string text)
    {
        _text.text = "新たなストーリー\n" + text + "\nが解放されました。";
        _audioSE.PlayOneShot(_se, 1f);
    }
}
