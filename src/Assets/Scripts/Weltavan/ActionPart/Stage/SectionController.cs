/*
 * Drives a stage by walking a list of steps in time with music sections. The constructor builds
 * the first run of steps, and Play starts the music on the first step and enters the section loop.
 * In that loop, NextSection loads timing for the current step. SectionFinish then runs the actions
 * of steps without a music section and queues the next section, using handlers that unsubscribe
 * themselves and call NextSection again. Update is driven each frame: it first waits for audio to
 * start, then measures section and beat time and raises events, and completion fires once the last
 * section's length has elapsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Weltavan.ActionPart;

namespace Weltavan.ActionPart.Stage
{
public class SectionController : SectionData
{
    /// <summary>
    /// Handler for one step action type; it receives the step's action strings and returns whether
    /// it handled them.
    /// </summary>
    public delegate bool StepAction(SectionController sc, List<string> action);
    
    public class StepActions : Dictionary<StepActionType, StepAction>
    {
        /// <summary>
        /// Runs the handler registered for the step's action type; disabled steps and types with no
        /// handler return false without doing anything.
        /// </summary>
        public bool Action(SectionController sc, StepData data)
        {
            if (data.IsEnableAction)
            {
                StepAction sa;
                if (TryGetValue(data.ActionType, out sa)) return sa(sc, data.Action);
            }
            return false;
        }
    }

    /// <summary>
    /// Shared by every instance and filled once by the static constructor, which registers only
    /// Jump.
    /// </summary>
    protected static StepActions _stepActions;

    public event Action<List<StepData>> onAddSequence;
    public event Action<SectionController> onChangeTime;
    public event Action<SectionController> onChangeSection;
    public event Action onChangeBeatAnimation;
    public event Action<SectionController, float> onChangePositionY;
    public event Action onCompletion;

    static SectionController()
    {
        StepActions sa = new StepActions();
        sa.Add(StepActionType.Jump, StepJumpAction);
        _stepActions = sa;
    }

    /// <summary>
    /// Expects the label at index 2; with fewer than three entries nothing happens and false is
    /// returned. An optional fourth entry is parsed as a float, falling back to 0, and raised
    /// through onChangePositionY after the jump has appended its steps.
    /// </summary>
    private static bool StepJumpAction(SectionController sc, List<string> action)
    {
        if (action.Count < 3) return false;
        else
        {
            sc.Jump(action[2]);
            if (action.Count > 3)
            {
                if (sc.onChangePositionY != null)
                    sc.onChangePositionY(sc, action[3].SafeParseFloat(0));
            }
        }
        return true;
    }

    public float StageTime { get { return _stageTime; } }
    /// <summary>
    /// Stage time scaled by the sequence's horizontal scale, e.g. 2.5 s at Scale.x 4 gives position
    /// 10.
    /// </summary>
    public float StagePosition { get { return _stageTime * sequenceData.Scale.x; } }
    public List<StepData> StageSequence { get { return _stageSequence; } }

    protected float _stageTime;
    protected float _stageBaseTime;
    protected float _musicTime;
    /// <summary>
    /// Holds SectionFinish, which is called at the end of every NextSection.
    /// </summary>
    protected System.Action _sectionFinishAction;

    protected List<StepData> _stageSequence = new List<StepData>();

    public SectionController(SequenceData data, bool debug) : base(data)
    {
        _sectionFinishAction = SectionFinish;
        // Builds the initial step list so Play can read the first step's name.
        AddSequence(0);
    }

    /// <summary>
    /// Copies steps from index onward into the stage sequence, up to and including the first
    /// enabled Jump, and drops disabled Jump steps. If that Jump comes before any other step, it is
    /// run at once instead, so its label's steps are appended in its place. Subscribers to
    /// onAddSequence see the new steps before they are appended.
    /// </summary>
    public void AddSequence(int index)
    {
        List<StepData> addSteps = new List<StepData>();
        List<StepData> allSteps = _sequenceData.Sequence;
        for (int a = index; a < allSteps.Count; a++)
        {
            StepData sd = allSteps[a];
            if (sd.ActionType == StepActionType.Jump)
            {
                if (sd.IsEnableAction)
                {
                    if (0 < addSteps.Count)
                    {
                        addSteps.Add(sd);
                        break;
                    }
                    _stepActions.Action(this, sd);
                    return;
                }
            }
            else
            {
                addSteps.Add(sd);
            }
        }
        if (0 < addSteps.Count)
        {
            if (onAddSequence != null) onAddSequence(addSteps);
            _stageSequence.AddRange(addSteps);
        }
    }

    public void Play()
    {
        MUMusicBase music = _sequenceData.Music;
        // An active music object means play is already running, so a second call does nothing.
        if (music.IsActiveSelf()) return;
        Reset();
        music.SetActive(true);
        music.Play(_stageSequence[0].Name);
        // With start time and length both zero after Reset, this first NextSection loads step 0 at
        // stage time 0.
        NextSection();
    }

    public void Pause()
    {
        _sequenceData.Music.Pause();
    }

    public void Resume()
    {
        _sequenceData.Music.Resume();
    }

    private void Reset()
    {
        _currentStep = null;
        _sectionLength = 0;
        _stepCount = 0;
        _sectionBeatLength = 0;
        _currentSectionBeatCount = 0;
        _stageTime = 0;
        _sectionStartTime = 0;
        // Provisional base; UpdateStandby replaces it once audio time is positive.
        _stageBaseTime = MUACScene.time;
    }

    private void OnSectionChanged()
    {
        // Each handler removes itself before advancing, so one section change moves the stage only
        // one step.
        _sequenceData.Music.onSectionChanged -= OnSectionChanged;
        NextSection();
    }

    private void OnRepeated(int count)
    {
        _sequenceData.Music.onRepeated -= OnRepeated;
        NextSection();
    }

    public void Completion()
    {
        OnCompletion();
    }

    private void OnCompletion()
    {
        MUMusicBase music = _sequenceData.Music;
        music.Stop();
        if (onCompletion != null) onCompletion();
    }

    private void UpdateSection()
    {
        _sectionTime = 0;
        _stageTime = _sectionStartTime;
        _musicTime = sequenceData.Music.AudioTimeSec;
        _currentStep = _stageSequence[_stepCount];
        _sectionLength = _currentStep.MusicSection.Length;
        _currentSectionBeatCount = 0;
        _sectionBPM = _currentStep.MusicSection.section.Tempo;
        _sectionBarCount = _currentStep.MusicSection.BarCount;
        // The cast keeps the division fractional, e.g. 16 units per bar over 4 per beat gives 4
        // beats per bar.
        _sectionBeatPerBar = (float)_currentStep.MusicSection.section.UnitPerBar / _currentStep.MusicSection.section.UnitPerBeat;
        _sectionBeatCount = _currentStep.MusicSection.Length * SectionBPS;
        // Seconds per beat, e.g. an 8 s section with 16 beats gives 0.5 s.
        _sectionBeatLength = _sectionLength / _sectionBeatCount;
    }

    private void NextSection()
    {
        // Start time accumulates previous section lengths, so stage time keeps rising across
        // sections.
        _sectionStartTime += _sectionLength;
        UpdateSection();
        // After this, _stepCount points at the step after the one now playing, which is where
        // SectionFinish starts its scan.
        _stepCount++;
        if (onChangeBeatAnimation != null) onChangeBeatAnimation();
        if (onChangeSection != null) onChangeSection(this);
        if (_sectionFinishAction != null) _sectionFinishAction();
    }

    private void SectionFinish()
    {
        // Steps without a music section are run immediately in order, and a Jump here can append
        // steps that the loop then reaches too. The first step with a music section stops the scan
        // and decides how the music moves on.
        while (_stepCount < _stageSequence.Count)
        {
            StepData sd = _stageSequence[_stepCount];
            if (sd.MusicSection != null)
            {
                MUMusicBase music = _sequenceData.Music;
                // The same section index means the music should loop, so this waits for its repeat
                // rather than scheduling a change.
                if (music.CurrentSectionIndex == sd.MusicSection.sectionIndex)
                {
                    music.onRepeated += OnRepeated;
                }
                else
                {
                    music.SetNextSection(sd.MusicSection.sectionIndex, MUMusicBase.SyncType.SectionEnd);
                    music.onSectionChanged += OnSectionChanged;
                }
                break;
            }
            _stepActions.Action(this, sd);
            _stepCount++;
        }
        // No steps are left, so index -1 is requested at the section end in place of a further
        // section.
        if (_stepCount >= _stageSequence.Count)
            _sequenceData.Music.SetNextSection(-1, MUMusicBase.SyncType.SectionEnd);
        // Each section restarts in standby until audio time is reported again.
        _update = UpdateStandby;
    }

    protected Action _update = null;

    public void Update()
    {
        if (_update != null) _update();
    }

    private void UpdateStandby()
    {
        float musicTime = sequenceData.Music.AudioTimeSec;
        if (0 < musicTime)
        {
            // Chooses the base so that scene time minus base equals the reported audio time at
            // this moment.
            _stageBaseTime = MUACScene.time - musicTime;
            _update = UpdatePlaying;
            // Runs the playing update at once so this frame already has a section time.
            Update();
            // For the last section, completion is checked on each time change, and the handler
            // removes itself before completing so OnCompletion runs once.
            if (_stepCount >= _stageSequence.Count)
            {
                Action<SectionController> onCheckCompletion = null;
                onCheckCompletion = (SectionController self) =>
                {
                    if (_sectionLength <= _sectionTime) {
                        onChangeTime -= onCheckCompletion;
                        OnCompletion();
                    }
                };
                onChangeTime += onCheckCompletion;
            }
        }
    }

    private void UpdatePlaying()
    {
        // セクション時間を計測
        _sectionTime = (MUACScene.time - _stageBaseTime);
        _sectionNormalizeTime = _sectionTime / _sectionLength;
        _stageTime = _sectionStartTime + _sectionTime;
        if (0 < _sectionBeatLength)
        {
            // Whole beats elapsed; e.g. at 1.3 s with 0.5 s beats, count is 2, beat time 0.3 and
            // normalized beat time 0.6.
            int count = Mathf.FloorToInt(SectionTime / _sectionBeatLength);
            _sectionBeatTime = SectionTime - _sectionBeatLength * count;
            _sectionNormalizeBeatTime = _sectionBeatTime / _sectionBeatLength;
            // Beat animation is raised only when the beat index changes, not every frame.
            if (_currentSectionBeatCount != count)
            {
                _currentSectionBeatCount = count;
                if (onChangeBeatAnimation != null) onChangeBeatAnimation();
            }
        }
        if (onChangeTime != null) onChangeTime(this);
    }

    public void Jump(string target)
    {
        int index = _sequenceData.GetLabelIndex(target);
        // A negative index means the label was not found, and the jump is ignored.
        if (0 <= index)AddSequence(index);
    }
}
}
