/*
 * Groups five lists of asset names (character, sound, background, voice and costume) in one
 * object; the constructor stores the given list references as they are.
 */
using System.Collections.Generic;

public class ADBundleData
{
    public List<string> characterList;
    public List<string> soundList;
    public List<string> backgroundList;
    public List<string> voiceList;
    public List<string> costumeList;

    public ADBundleData(List<string> c, List<string> sound, List<string> background, List<string> voice, List<string> costume)
    {
        characterList = c;
        soundList = sound;
        backgroundList = background;
        voiceList = voice;
        costumeList = costume;
    }
}
