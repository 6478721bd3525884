/*
 * Holds a stage's step list and its serialized settings, and builds runtime lookups from them:
 * label to step index, named layers, and music sections from a loaded music object. Music arrives
 * one of two ways. CreateFromMusicSource and LoadMusic load it from "stagemusic". GetLoadRequests
 * instead bundles a "stagemusiccri" music request with stage object prefab requests, then calls
 * UpdateRuntimeData once the whole group finishes. After music loads, it is deactivated, sections
 * are built in order, and each step is rebound to its section by name. The label and layer caches
 * are built on first use and reused until the Update methods rebuild them; Cleanup releases the
 * cached objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UU;

namespace Weltavan.ActionPart.Stage
{
    [System.Serializable]
    public class SequenceData : Data, UUIObject
    {
        [SerializeField]
        private string musicSource;
        [SerializeField]
        private string theme;
        [SerializeField]
        private MUStageDifficulty.Type difficultyType;
        [SerializeField]
        private MUStarAttr starAttr;
        [SerializeField]
        private Vector2 scale;

        [SerializeField]
        private List<StepData> sequence;
        [SerializeField]
        private PlayInformation playInfo;

        /// <summary>
        /// Label to the position of the first step carrying it; null means the cache has not been
        /// built yet, and InitLabelIndices then builds it.
        /// </summary>
        private Dictionary<string, int> _labelIndices;
        /// <summary>
        /// Layers gathered from every step by name; null until InitNamedLayers or UpdateNamedLayers
        /// fills it.
        /// </summary>
        private MUKeyValues<string, LayerData> _namedLayers;
        private MUMusicBase _music;
        /// <summary>
        /// Section name to MusicSection, filled in the music's section order by InitMusicSections;
        /// null until music has loaded.
        /// </summary>
        private MUListDictionary<string, MusicSection> _musicSections;
        private ElementManager _elementManager;


        /// <summary>
        /// Outside code can't construct this directly; CreateFromMusicSource makes an instance with
        /// an empty step list.
        /// </summary>
        private SequenceData()
        {
        }
        

        /// <summary>
        /// The empty list lets InitMusicSections' step loop run without steps; completion is
        /// invoked directly, so it must be non-null, and it receives null when no music could be
        /// set.
        /// </summary>
        public static void CreateFromMusicSource(string musicSource, bool makeMusicClone, System.Action<SequenceData> completion, System.Action<string, float> progress = null)
        {
            SequenceData seqData = new SequenceData();
            seqData.sequence = new List<StepData>();
            seqData.LoadMusic(musicSource, makeMusicClone, (bool success) =>
            {
                completion(success ? seqData : null);
            },
            progress
            );
        }

        public PlayInformation PlayInfo
        {
            get { return playInfo; }
        }

        public MUKeyValues<string, LayerData> namedLayers
        {
            get { return _namedLayers; }
        }

        public List<StepData> Sequence
        {
            get { return sequence; }
        }


        public string Theme
        {
            get { return theme; }
        }

        public MUStarAttr StarAttr
        {
            get { return starAttr; }
        }

        public MUStageDifficulty.Type DifficultyType
        {
            get { return difficultyType; }
        }

        public MUMusicBase Music
        {
            get { return _music; }
        }

        public ElementManager elementManager
        {
            get { return _elementManager; } 
        }

        public Vector2 Scale
        {
            get { return scale; }
        }

        /// <summary>
        /// Clearing _labelIndices makes the next label query rebuild it from the current sequence.
        /// </summary>
        public void Cleanup()
        {
            UUObject.CleanupObject(ref _elementManager);
            UUObject.CleanupMonoBehaviour(ref _music);
            UUObject.CleanupObject(ref _namedLayers);
            UUObject.CleanupObject(ref _musicSections);
            _labelIndices = null;
        }

        /// <summary>
        /// Only musicSource and the step list go through the processor; the steps receive this
        /// object as their parent data.
        /// </summary>
        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            base.PropertyProcess(proc, parent);
            proc.Property("musicSource", ref musicSource, string.Empty);
            proc.DataProperty("sequence", ref sequence, this);
        }

        /// <summary>
        /// Returns null both when the name is unknown and when music sections have not been built.
        /// </summary>
        public MusicSection GetMusicSection(string name)
        {
            MusicSection info;
            if (_musicSections != null && _musicSections.TryGetValue(name, out info))
            {
                return info;
            }
            return null;
        }

        public IEnumerable<MusicSection> MusicSections
        {
            get { return _musicSections; }
        }

        /// <summary>
        /// Reading this builds the label cache on first access.
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> LabelIndices
        {
            get
            {
                InitLabelIndices();
                return _labelIndices;
            }
        }

        /// <summary>
        /// Returns -1 for an unknown label; with duplicate labels the first step's index wins.
        /// </summary>
        public int GetLabelIndex(string label)
        {
            InitLabelIndices();
            int index;
            if (_labelIndices.TryGetValue(label, out index))
            {
                return index;
            }
            return -1;
        }

        /// <summary>
        /// Label and layer caches are built first, then each step gets the shared element manager
        /// and the horizontal scale for its runtime data; the manager is created here if no load
        /// pass made one.
        /// </summary>
        public void UpdateRuntimeData()
        {
            InitLabelIndices();
            InitNamedLayers();
            if (sequence != null)
            {
                if (_elementManager == null)
                    _elementManager = new ElementManager();
                foreach (StepData step in sequence)
                {
                    step.UpdateRuntimeData(_elementManager, this, scale.x);
                }
            }
        }
        #region doQuest loader

        /// <summary>
        /// hasThema selects the themed prefab name "so_&lt;theme&gt;_&lt;type&gt;" rather than the
        /// fixed "so_1_&lt;type&gt;" one.
        /// </summary>
        struct LoadTypeInfo
        {
            public readonly ElementType type;
            public readonly bool hasThema;

            public LoadTypeInfo(ElementType type_, bool hasThema_)
            {
                type = type_;
                hasThema = hasThema_;
            }
        }

        /// <summary>
        /// Builds, but does not itself run, one request for the music and one per needed element
        /// type; the music callback always clones the prefab, and a failed load leaves _music null
        /// without rebuilding sections.
        /// </summary>
        public UUResources.RequestGroup GetLoadRequests()
        {
            // 楽曲データの読み込み
            var loads = new List<UUResources.Request<GameObject>>();
            string path = System.IO.Path.Combine("stagemusiccri", musicSource);
            loads.Add(new UUResources.Request<GameObject>(path,
                result =>
                {
                    _music = null;
                    if (result.code == UUResources.Result.Code.Success)
                    {
                        InitMusic(true, result.asset);
                    }
                    if (_music != null)
                    {
                        _music.SetActive(false);
                        InitMusicSections();
                    }
                }
                ));

            // 必要なStageObjectを取得する
            if (_elementManager == null)
            {
                _elementManager = new ElementManager();
            }
            // A zero scale component is replaced by a default before any step uses it; scale.x is
            // what reaches each step's runtime data.
            if (scale.x == 0)
            {
                scale.x = 10.24f;
            }
            if (scale.y == 0)
            {
                scale.y = 5;
            }

            // Keyed by element type so each prefab is requested once, however many elements use
            // it; the general types are entered first with the unthemed name.
            var loadTypeDict = new Dictionary<ElementType, LoadTypeInfo>();
            ElementType[] generalTypes = new[] {
                ElementType.Action,
                ElementType.ActionRelease,
                ElementType.Jump,
                ElementType.Rhythm,
                ElementType.Hold,
                ElementType.Ovation,
                ElementType.MagicalBox
            };

            foreach(var gt in generalTypes)
            {
                loadTypeDict.SafeAdd(gt, new LoadTypeInfo(gt, false));
            }

            foreach (StepData step in Sequence)
            {
                foreach (LayerData l in step.Layers)
                {
                    foreach (RowData r in l.Rows)
                    {
                        foreach (ElementData e in r.Row)
                        {
                            // The element's type string must name an ElementType exactly, or
                            // Enum.Parse throws and the whole request build aborts.
                            var elementType = (ElementType)Enum.Parse(typeof(ElementType), e.GetElementType());

                            // Types the element manager already caches are skipped; Floor and
                            // Slope also pull in their block variants, which load under the themed
                            // name.
                            if (_elementManager.GetInstanceCache(elementType) == null)
                            {
                                loadTypeDict.SafeAdd(elementType, new LoadTypeInfo(elementType, true));
                                switch (elementType)
                                {
                                    case ElementType.Floor:
                                        loadTypeDict.SafeAdd(ElementType.FloorBlock, new LoadTypeInfo(ElementType.FloorBlock, true));
                                        break;
                                    case ElementType.Slope:
                                        loadTypeDict.SafeAdd(ElementType.SlopeBlock, new LoadTypeInfo(ElementType.SlopeBlock, true));
                                        break;
                                }
                            }

                        }
                    }
                }
            }

            foreach(var loadTypePair in loadTypeDict.Values)
            {
                string elementName = loadTypePair.type.ToString();
                string lowerName = elementName.ToLower();
                // With theme "forest", Floor gives "so_forest_floor", while general Jump gives
                // "so_1_jump".
                string dataName = loadTypePair.hasThema ? "so_" + theme + "_" + lowerName : "so_1_" + lowerName;
                loads.Add(new UUResources.Request<GameObject>("stageobject/" + dataName,
                            result =>
                            {
                                if (result.code == UUResources.Result.Code.Success)
                                {
                                    // The prefab is registered under the enum name as written, not
                                    // the lowercase form used in the asset path.
                                    _elementManager.AddPrefab(elementName, result.asset);
                                }
                            }
                            ));
            }

            // The completion runs UpdateRuntimeData whatever the group's result, so steps still
            // get runtime data when some prefabs failed.
            return new UUResources.RequestGroup(
                    loads.ToArray(),
                    result =>
                    {
                        UpdateRuntimeData();
                    }
                    );
        }
        #endregion doQuest loader

        #region StepInfo

        private void InitLabelIndices()
        {
            if (_labelIndices != null)
            {
                return;
            }
            UpdateStepLabel();
        }

        /// <summary>
        /// Rebuilds from scratch; the index counts every entry, including null or unlabeled ones,
        /// so values are true positions. For labels [null, "A", "B", "A"] the result is A→1, B→2.
        /// </summary>
        public void UpdateStepLabel()
        {
            _labelIndices = new Dictionary<string, int>();
            int index = 0;
            foreach (StepData info in sequence)
            {
                if (info != null && !string.IsNullOrEmpty(info.Label) && !_labelIndices.ContainsKey(info.Label))
                {
                    _labelIndices.Add(info.Label, index);
                }
                ++index;
            }
        }
        #endregion StepInfo

        /// <summary>
        /// Reads the cache without building it, so this is 0 until something has called
        /// InitNamedLayers.
        /// </summary>
        public int namedLayerCount
        {
            get { return _namedLayers != null ? _namedLayers.Count : 0; }
        }

        /// <summary>
        /// Builds the layer cache if needed, and returns -1 when no layer has that name.
        /// </summary>
        public int GetLayerIndex(string name)
        {
            InitNamedLayers();
            int index;
            if (_namedLayers.TryGetIndex(name, out index))
            {
                return index;
            }
            return -1;
        }

        private void InitNamedLayers()
        {
            if (_namedLayers != null)
            {
                return;
            }
            UpdateNamedLayers();
        }

        /// <summary>
        /// Steps are visited in sequence order and their layers in list order; null steps, null
        /// layers and unnamed layers are left out.
        /// </summary>
        public void UpdateNamedLayers()
        {
            _namedLayers = new MUKeyValues<string, LayerData>();
            foreach (StepData data in sequence)
            {
                if (data != null && data.Layers != null)
                {
                    foreach (LayerData layer in data.Layers)
                    {
                        if (layer != null && !string.IsNullOrEmpty(layer.Name))
                        {
                            _namedLayers.Add(layer.Name, layer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bounds-checked, but _musicSections must already exist, so call this only after music has
        /// loaded.
        /// </summary>
        public MusicSection SafeGetMusicSection(int index)
        {
            return (index >= 0 && index < _musicSections.Count) ? _musicSections[index] : null;
        }

        public StepData SafeGetStep(int index)
        {
            return (index >= 0 && index < sequence.Count) ? sequence[index] : null;
        }

        /// <summary>
        /// Reloads using the stored musicSource.
        /// </summary>
        public void LoadMusic(bool makeClone, Action<bool> completion = null, Action<string, float> progress = null)
        {
            LoadMusic(musicSource, makeClone, completion, progress);
        }

        /// <summary>
        /// The name is stored even when empty; an empty or null name reports false at once without
        /// issuing a request. Progress callbacks are tagged with the name.
        /// </summary>
        public void LoadMusic(string name, bool makeClone, Action<bool> completion = null, Action<string, float> progress = null)
        {
            this.musicSource = name;

            if (string.IsNullOrEmpty(name))
            {
                if (completion != null)
                {
                    completion(false);
                }
                return;
            }

            var request = new UUResources.Request<GameObject>(System.IO.Path.Combine("stagemusic", name),
                    result =>
                    {
                        _music = null;
                        if (result.code == UUResources.Result.Code.Success)
                        {
                            InitMusic(makeClone, result.asset);
                        }
                        if (_music != null)
                        {
                            _music.SetActive(false);
                            InitMusicSections();
                            if (completion != null)
                            {
                                completion(true);
                            }
                        }
                        else
                        {
                            if (completion != null)
                            {
                                completion(false);
                            }
                        }
                    },
                    value =>
                    {
                        if (progress != null)
                        {
                            progress(name, value);
                        }
                    }
                );
            request.Load(UUResources.LoadMode.Both);
        }

        /// <summary>
        /// A clone is a separate instance converted to runtime data; without cloning, the component
        /// on the loaded prefab itself is used and not converted.
        /// </summary>
        protected void InitMusic(bool makeClone, GameObject musicPrefab)
        {
            if (makeClone)
            {
                _music = UUExt.InstantiateAndGetComponent<MUMusicBase>(musicPrefab);
                _music.ConvertToRuntimeData();
            }
            else
            {
                _music = musicPrefab.GetComponent<MUMusicBase>();
            }
        }

        /// <summary>
        /// Each section is chained to the previous one. The time argument is 0 for the first
        /// section and minus its offset for every later one; with an offset of 1000 samples,
        /// sections 1 onward get -1000. Steps are rebound at the end.
        /// </summary>
        protected virtual void InitMusicSections()
        {
            _musicSections = new MUListDictionary<string, MusicSection>();
            MusicSection prevInfo = null;
            int sampleRate = _music.SamplingRate;
            int time = 0;
            for (int index = 0; index < _music.Sections.Count; ++index)
            {
                MUMusicBase.Section section = _music.Sections[index];
                var info = new MusicSection(index, prevInfo, section, sampleRate, time);
                prevInfo = info;
                if (index == 0)
                {
                    time -= section.OffsetTimeSamples;
                }
                _musicSections.SafeAdd(section.Name, info);
            }
            UpdateMusicSection();
        }

        /// <summary>
        /// Each step looks up its section by its own Name, so this must follow any rebuild of
        /// _musicSections.
        /// </summary>
        public void UpdateMusicSection()
        {
            foreach (StepData info in sequence)
            {
                info.UpdateMusicSection(this);
            }
        }

        /// <summary>
        /// Writes one line per section with start and length in seconds, then the summed length of
        /// all sections.
        /// </summary>
        private void LogSectionInfo()
        {
            string strLog = string.Empty;
            float time = 0;
            foreach (MusicSection info in _musicSections)
            {
            strLog += string.Format("{0}[{1}] {2}[s] : {3}[s]\n", info.section.Name, info.sectionIndex, info.startTime, info.Length);
                time += info.Length;
            }
            strLog += string.Format("totalTime = {0}[s]", time);
            Debug.Log(strLog);
        }

        #region data

        public class LoopSectionData
        {
            private int sectionIndex;
            private float startPositionY;

            /// <summary>
            /// Parses "sectionIndex,startY", so "2,1.5" gives 2 and 1.5; the Y value falls back to
            /// 0 when it can't be parsed.
            /// </summary>
            public LoopSectionData(string param)
            {
                string[] strs = param != null ? param.Split(new[] { ',' }) : new[] { "0,0" };
                sectionIndex = strs.SafeGet(0).SafeParseInt();
                startPositionY = strs.SafeGet(1).SafeParseFloat(0);
            }

            public int SectionIndex
            {
                get { return sectionIndex; }
                set { sectionIndex = value; }
            }

            public float StartPositionY
            {
                get { return startPositionY; }
                set { startPositionY = value; }
            }

            /// <summary>
            /// Writes the same comma-separated form the constructor reads.
            /// </summary>
            public string ToParamString()
            {
                return string.Format("{0},{1}", sectionIndex, startPositionY);
            }
        }

        public enum PlayMode
        {
            All,
            LoopSection,
        }

        [System.Serializable]
        public class PlayInformation
        {
            [SerializeField]
            private PlayMode mode;
            [SerializeField]
            private string param;

            public PlayInformation() { }

            public PlayMode Mode
            {
                get { return mode; }
            }

            public string Param
            {
                get { return param; }
            }
        }

        #endregion data
    }
}
