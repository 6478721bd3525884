/*
 * Holds read-only story details set in the Inspector: a text asset, a story value, a title and a
 * detail string, each exposed through a getter.
 */
using UnityEngine;

public class MUCharacterStoryInfo : MonoBehaviour {

    [SerializeField] private TextAsset _txtAsset;
    [SerializeField] private string _storyValue;
    [SerializeField] private string _title;
    [SerializeField] private string _detail;

    public TextAsset txtAsset {
        get { return _txtAsset; }
    }
    public string storyValue {
        get { return _storyValue; }
    }
    public string title {
        get { return _title; }
    }
    public string detail {
        get { return _detail; }
    }

}
