/*
 * Tracks the playback position within the current section of a SequenceData: the step being played
 * and its timing in seconds, in beats and as normalized values. The constructor is protected, so
 * only derived types create this object, and they are the ones that fill these fields. This class
 * supplies the read-only accessors, a reset and a beat-count helper. Cleanup releases the sequence
 * data and then clears the position.
 */
using UnityEngine;

namespace Weltavan.ActionPart.Stage
{
    public class SectionData : UUIObject { 

      //--------------------------------------------
      // Variables
      //--------------------------------------------

        protected SequenceData _sequenceData;
        // 再生中のステップ情報
        protected StepData _currentStep;
        // _currentStepのステップ数
        protected int _stepCount;
        protected float _sectionStartTime;
        // トラック再生中のステップ全長
        protected float _sectionLength;
        // 再生中のステップBeat/Tempo
        protected float _sectionBPM;
        // 再生中のステップ拍子(SectionLength==Measure)
        protected float _sectionBeatPerBar;
        // [1.1f] Section時間(Beat)
        // SectionLength = (_sectionBeatLength x _sectionBeatCount)
        protected float _sectionBarCount;
        protected float _sectionBeatCount;
        protected float _sectionBeatLength;

        // [1.1f] トラック再生時間(Seconds)
        // noteTime = _sectionTime / _sectionLength
        protected float _sectionTime;
        protected float _sectionNormalizeTime;

        // [1.1f] トラック再生時間(Beat)
        // sectionTime = (trackBeat x Beat) + (sectionBeat x _sectionBeatLength)
        protected float _sectionBeatTime;
        protected float _sectionNormalizeBeatTime;

        protected int _currentSectionBeatCount;


        protected SectionData(SequenceData data) {
          _sequenceData = data;
        }

        /// <summary>
        /// Returns an empty string when the sequence data has no music.
        /// </summary>
        public string musicName { get { return _sequenceData.Music != null ? _sequenceData.Music.name : string.Empty; } }
        public SequenceData sequenceData { get { return _sequenceData; } }
        public StepData currentStep { get { return _currentStep; } }
        public float SectionLength { get { return _sectionLength; } }
        public float SectionTime { get { return _sectionTime; } }
        public float SectionNormalizeTime { get { return _sectionNormalizeTime; } }
        /// <summary>
        /// Converts beats per minute to beats per second; 120 BPM gives 2.
        /// </summary>
        public float SectionBPS { get { return _sectionBPM / 60; } }
        public float SectionBPM { get { return _sectionBPM; } }
        public float SectionBeatPerBar { get { return _sectionBeatPerBar; } }
        public float SectionBarCount { get { return _sectionBarCount; } }
        public float SectionBeatCount { get { return _sectionBeatCount; } }
        public float SectionBeatTime { get { return _sectionBeatTime; } }
        public float SectionBeatLength { get { return _sectionBeatLength; } }
        public float SectionNormalizeBeatTime { get { return _sectionNormalizeBeatTime; } }


        /// <summary>
        /// Sets the step-count and section timing fields to zero and the current step to null;
        /// tempo, beats per bar and bar count keep their values.
        /// </summary>
        public void ClearSectionPosition() {
            _currentStep = null;
            _stepCount = 0;

            _sectionStartTime = 0;
            _sectionLength = 0;
            _sectionBeatCount = 0;
            _sectionBeatLength = 0;
            _sectionTime = 0;
            _sectionNormalizeTime = 0;
            _sectionBeatTime = 0;
            _sectionNormalizeBeatTime = 0;

            _currentSectionBeatCount = 0;
        }


        /// <summary>
        /// Beats in a section are units per bar times bar count, divided by units per beat; 16
        /// units per bar over 4 bars with 4 units per beat gives 16 beats.
        /// </summary>
        protected float GetBeatCount(MusicSection ms) {
            return ms.section.UnitPerBar * ms.BarCount / ms.section.UnitPerBeat;
        }

        public void Cleanup()
        {
            // The sequence data is released first, through the ref, and then the position fields
            // are reset.
            UUObject.CleanupObject(ref _sequenceData);
            ClearSectionPosition();
        }
    }
}
