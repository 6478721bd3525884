/*
 * A serialized stage step: name, label, layers and a positional action list, where entry 0 is an
 * integer enable flag and entry 1 names a StepActionType. The name ties the step to a music
 * section when the sequence calls UpdateMusicSection. UpdateRuntimeData stores the owning
 * sequence, builds runtime step data from the horizontal scale, and hands the element manager and
 * this step to each layer.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UU;

namespace Weltavan.ActionPart.Stage
{
    [System.Serializable]
    public class StepData : Data
    {
        [SerializeField]
        protected string name;
        [SerializeField]
        protected string label;
        /// <summary>
        /// Set only by UpdateRuntimeData, so it is null until the sequence has built runtime data.
        /// </summary>
        [NonSerialized]
        private SequenceData _parent;
        protected MusicSection _musicSection;
        protected RTStepData _runtimeData;

        [SerializeField]
        protected List<LayerData> layers = new List<LayerData>();
        [SerializeField]
        protected List<string> action = new List<string>();
        public SequenceData parent
        {
            get { return _parent; } 
        }

        public MusicSection MusicSection
        {
            get { return _musicSection; }
        }

        public List<LayerData> Layers
        {
            get
            {
                return layers;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        public List<string> Action
        {
            get
            {
                return action;
            }
        }

        /// <summary>
        /// Both the flag and the type entry must be present, so at least two entries are needed.
        /// </summary>
        public bool IsValidAction
        {
            get
            {
                return action != null && action.Count > 1;
            }
        }

        /// <summary>
        /// ["1", x] is enabled; "0" or a non-numeric flag is not.
        /// </summary>
        public bool IsEnableAction
        {
            get
            {
                int enable;
                return IsValidAction && int.TryParse(action[0], out enable) && enable != 0;
            }
        }

        /// <summary>
        /// An unparseable type name is caught and yields None, as does an invalid action list.
        /// </summary>
        public StepActionType ActionType
        {
            get
            {
                if (IsValidAction)
                {
                    try
                    {
                        return (StepActionType)Enum.Parse(typeof(StepActionType), action[1]);
                    }
                    catch (Exception) { }
                }
                return StepActionType.None;
            }
        }

        public RTStepData RuntimeData
        {
            get { return _runtimeData; }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            proc.Property("name", ref name, string.Empty);
            proc.Property("label", ref label, string.Empty);
            proc.DataProperty("layers", ref layers, this);
            proc.Property("action", ref action);
        }

        /// <summary>
        /// Null when no section matches this step's name or sections aren't built.
        /// </summary>
        public void UpdateMusicSection(SequenceData sd)
        {
            _musicSection = sd.GetMusicSection(name);
        }

        /// <summary>
        /// Returns the smallest divisor from 2 to 23, else 1: 9 gives 3, 25 gives 5, 29 gives 1,
        /// and 0 gives 2.
        /// </summary>
        private int GetDivNumber(int beat)
        {
            int b = beat;
            for (int i = 2; i < 24; ++i)
            {
                if ((b % i) == 0)
                {
                    return i;
                }
            }
            return 1;
        }

        /// <summary>
        /// The parent is stored before runtime data is built; layers are skipped when the list is
        /// null.
        /// </summary>
        public void UpdateRuntimeData(ElementManager elementManager, SequenceData parent, float scaleX)
        {
            _parent = parent;
            _runtimeData = RTStepData.New(this, scaleX);
            if (layers != null)
            {
                foreach (LayerData l in layers)
                {
                    l.UpdateRuntimeData(elementManager, this);
                }
            }
        }
    }
}
