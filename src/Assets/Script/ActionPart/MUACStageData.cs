/*
 * Read-only record of a stage: its name, display name, star attribute and difficulty, set together
 * through the four-argument constructor and exposed only through getters.
 */
using System;

using UnityEngine;
using UU;

public class MUACStageData : JWData
{
    private string _name;
    private string _displayName;
    private MUStarAttr _starAttr;
    private MUStageDifficulty.Type _difficultyType;

    /// <summary>
    /// Leaves every field at its default value, since nothing else in the class assigns them.
    /// </summary>
    public MUACStageData()
    {
    }

    public MUACStageData(string name_, string displayName_, MUStarAttr starAttr_, MUStageDifficulty.Type difficultyType_)
    {
        _name = name_;
        _displayName = displayName_;
        _starAttr = starAttr_;
        _difficultyType = difficultyType_;
    }

    public string name
    {
        get { return _name; }
    }

    public string displayName
    {
        get { return _displayName; }
    }

    public MUStarAttr starAttr
    {
        get { return _starAttr; }
    }

    public MUStageDifficulty.Type difficultyType
    {
        get { return _difficultyType; }
    }
}
