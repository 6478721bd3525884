/*
 * Turns stage layout data (elements inside rows, rows inside layers, layers inside steps) into
 * runtime descriptions and pooled scene objects. ElementManager maps an element's first type
 * string to an ElementRuntimeData subclass, creates it by reflection, and keeps one InstanceCache
 * pool per prefab key. The UpdateRuntimeData calls on LayerData, RowData and ElementData set
 * parent links from the top down and then build each element's runtime data. Runtime data is built
 * in this order because SetData reads positional values and walks those parent links, and it looks
 * up pools, so prefabs must be added first. CreateStageElement later pops a pooled object,
 * reparents it and initializes it; RTStepData splits a step's length into equal cells and maps
 * each layer's rows onto them, and MusicSection derives start times and lengths from sample
 * positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UU;

namespace Weltavan.ActionPart.Stage {

/// <summary>
/// Acts both as the factory for element runtime data and as the owner of prefab pools keyed by type
/// string.
/// </summary>
public class ElementManager : IElementRuntimeDataCreator, UUIObject {
    /// <summary>
    /// Wraps one pool of clones of a single prefab; it can only be built through New.
    /// </summary>
    public class InstanceCache : UUIObject {
        MUACStageObjectCache<MUACStageElement> _instances;

        public MUACStageObjectCache<MUACStageElement> instances { get { return _instances; } }

        private InstanceCache() {}

        /// <summary>
        /// Returns null when the prefab has no MUACStageElement, so AddPrefab skips it. The first
        /// delegate clones the prefab. The second delegate, for each item it is given, subscribes
        /// to that element's onRelease so releasing the element returns the same item to this pool;
        /// it reads instanceCache._instances when the release happens, not when the item is hooked.
        /// </summary>
        public static InstanceCache New(GameObject prefab_) {
            MUACStageElement component_ = prefab_.GetComponent<MUACStageElement>();
            if(component_ != null) {
                InstanceCache instanceCache = new InstanceCache();
                instanceCache._instances = new MUACStageObjectCache<MUACStageElement>(
                    () => InstantiateStageElement(prefab_),
                    (item) => {
                        item.value.onRelease += (obj) => instanceCache._instances.Release(item);
                    },
                    0
                );
                return instanceCache;
            }
            return null;
        }

        static MUACStageElement InstantiateStageElement(GameObject prefab) {
            // If the clone lacks the component, it is destroyed at once and null is returned
            // instead of the bare GameObject.
            GameObject go = UnityEngine.Object.Instantiate<GameObject>(prefab);
            MUACStageElement component_ = go.GetComponent<MUACStageElement>();
            if(component_ == null)
                UnityEngine.Object.DestroyImmediate(go);
            return component_;
        }

        public void Cleanup() {
            UUObject.CleanupObject<MUACStageObjectCache<MUACStageElement>>(ref _instances);
        }
    }

    /// <summary>
    /// Maps the first string of ElementData.Type to the runtime data class; it is filled once here
    /// and Cleanup leaves it untouched. Types without an entry, such as FloorBlock or
    /// ActionRelease, get no runtime data but can still have pools.
    /// </summary>
    Dictionary<string, Type> _types;
    /// <summary>
    /// Pools by prefab key. Lookups by ElementType use the enum's name, so a prefab is only found
    /// that way if it was added under exactly that name.
    /// </summary>
    Dictionary<string, InstanceCache> _instances;

    public ElementManager() {
        _types = new Dictionary<string, Type>() {
            { "Action",         typeof(RTActionData) },
            { "Jump",           typeof(RTJumpData) },
            { "Rhythm",         typeof(RTRhythmData) },
            { "Hold",           typeof(RTHoldData) },
            { "Ovation",        typeof(RTOvationData) },
            { "MagicalBox",     typeof(RTMagicalBoxData) },
            { "Floor",          typeof(RTFloorData) },
            { "Slope",          typeof(RTSlopeData) },
            { "Swing",          typeof(RTSwingData) },
            { "Trampoline",     typeof(RTTrampolineData) },
            { "Rope",           typeof(RTRopeData) },
            { "FireRing",       typeof(RTFireRingData) },
            { "BalanceBall",    typeof(RTBalanceBallData) }
        };
        _instances = new Dictionary<string, InstanceCache>();
    }

    /// <summary>
    /// Cleans every pool and then installs a fresh empty dictionary, so AddPrefab can be used again
    /// afterwards.
    /// </summary>
    public void Cleanup() {
        UUObject.CleanupObject<string, InstanceCache>(ref _instances);
        _instances = new Dictionary<string, InstanceCache>();
    }

    /// <summary>
    /// A null asset, or a prefab without MUACStageElement, adds nothing.
    /// </summary>
    public void AddPrefab(string typeFull, GameObject asset) {
        if(asset == null)
            return;

        InstanceCache cache = InstanceCache.New(asset);
        if(cache != null) {
            _instances.SafeAdd(typeFull, cache);
        }
    }

    public InstanceCache GetInstanceCache(string typeFull) {
        return _instances.SafeGet(typeFull);
    }

    public InstanceCache GetInstanceCache(ElementType elementType) {
        return _instances.SafeGet(elementType.ToString());
    }

    /// <summary>
    /// Picks the class by the first type string, creates it through its public parameterless
    /// constructor and calls SetData before returning it. SetData resolves pools at that moment, so
    /// prefabs added later are not seen. An unregistered type gives null. Example: Type ["Hold"]
    /// gives an RTHoldData that reads values 0 to 2.
    /// </summary>
    public IElementRuntimeData CreateRuntimeData(ElementData data) {
        Type type;
        if(_types.TryGetValue(data.Type[0], out type)) {
            ElementRuntimeData ert = Activator.CreateInstance(type) as ElementRuntimeData;
            if(ert != null) {
                ert.SetData(this, data);
                return ert;
            }
        }
        return null;
    }
}

/// <summary>
/// Base runtime data: defaults of None, 0 and null that subclasses override, plus the element's own
/// pool.
/// </summary>
public class ElementRuntimeData : IElementRuntimeData {
    /// <summary>
    /// Offset added to y by Action, Jump, Rhythm, Hold and Ovation; the other types use y as given.
    /// </summary>
    protected const float MarkHeight = 1.4f;

    ElementManager.InstanceCache _instanceCache;

    public ElementRuntimeData() {
    }

    public ElementManager.InstanceCache instanceCache { get { return _instanceCache; } }

    #region IElementRuntimeData
    public virtual ElementType elementType { get { return ElementType.None; } }
    public virtual float width { get { return 0.0f; } }
    public virtual float height { get { return 0.0f; } }
    public virtual string controlLayer { get { return null; } }
    /// <summary>
    /// Resolves this element's own pool from its main type string; every override calls this first.
    /// </summary>
    public virtual void SetData(ElementManager elementManager, ElementData data) { _instanceCache = elementManager.GetInstanceCache(data.GetElementType()); }
    public virtual MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) { return null; }
    #endregion IElementRuntimeData

    /// <summary>
    /// Pops a pooled item and reparents it with worldPositionStays false, so the prefab's local
    /// transform is kept under the new parent. Returns null when there is no pool or the pop yields
    /// no item, and callers then return null too.
    /// </summary>
    protected MUACStageElement GetInstance(Transform parent) {
        if(_instanceCache != null) {
            MUCList<MUACStageElement>.Item item = _instanceCache.instances.SafePop();
            if(item != null) {
                MUACStageElement element = item.value;
                element.transform.SetParent(parent, false);
                return element;
            }
        }
        return null;
    }
}


/// <summary>
/// The skill attribute comes from value 0, with MUActAttr.None given to ParseForEnum as the
/// fallback.
/// </summary>
public class RTActionData : ElementRuntimeData {
    MUActAttr _skillAttribute;

    public RTActionData() {}

    public override ElementType elementType { get { return ElementType.Action; } }
    public override void SetData(ElementManager elementManager, ElementData data) {
        base.SetData(elementManager, data);
        _skillAttribute = data.GetStringValue(0).ParseForEnum(MUActAttr.None);
    }

    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        // The as-cast yields null when the pooled object is not a MUACSOStar; only the start of
        // the bounds is used for x.
        MUACSOStar star = GetInstance(parent) as MUACSOStar;
        if(star == null)
            return null;

        star.Init(bounds.min, y + MarkHeight, _skillAttribute);
        return star;
    }
}

public class RTJumpData : ElementRuntimeData {
    public RTJumpData() {}

    public override ElementType elementType { get { return ElementType.Jump; } }

    /// <summary>
    /// Same pattern as Action, without an attribute: placed at bounds.min, raised by MarkHeight.
    /// </summary>
    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        MUACSOJump element_ = GetInstance(parent) as MUACSOJump;
        if(element_ == null)
            return null;

        element_.Init(bounds.min, y + MarkHeight);
        return element_;
    }
}

public class RTRhythmData : ElementRuntimeData {
    public RTRhythmData() {}

    public override ElementType elementType { get { return ElementType.Rhythm; } }

    /// <summary>
    /// Places a MUACSORhythm at bounds.min, raised by MarkHeight.
    /// </summary>
    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        MUACSORhythm element_ = GetInstance(parent) as MUACSORhythm;
        if(element_ == null)
            return null;

        element_.Init(bounds.min, y + MarkHeight);
        return element_;
    }
}

/// <summary>
/// Reads value 0 as the mark attribute, value 1 as length and value 2 as height. It also keeps the
/// Action and ActionRelease pools, which are exposed so the hold object, given this instance, can
/// spawn from them.
/// </summary>
public class RTHoldData : ElementRuntimeData {
    MusicSection _musicSection;
    float _height;
    int _length;
    MUActAttr _markSA;
    ElementManager.InstanceCache _actionInstanceCache;
    ElementManager.InstanceCache _actionReleaseInstanceCache;

    public RTHoldData() {}

    public override float height { get { return _height; } }
    public int length { get { return _length; } }
    public MUActAttr markSA { get { return _markSA; } }
    public ElementManager.InstanceCache actionInstanceCache { get { return _actionInstanceCache; } }
    public ElementManager.InstanceCache actionReleaseInstanceCache { get { return _actionReleaseInstanceCache; } }
    public MusicSection musicSection { get { return _musicSection; } }
    public override ElementType elementType { get { return ElementType.Hold; } }

    public override void SetData(ElementManager elementManager, ElementData data) {
        base.SetData(elementManager, data);
        // Goes row, layer, step to reach the step's MusicSection, so all three parent links must
        // already be set.
        _musicSection = data.parent.parent.parent.MusicSection;
        _markSA = data.GetSAValue(0);
        _length = data.GetIntValue(1);
        _height = data.GetFloatValue(2);
        _actionInstanceCache = elementManager.GetInstanceCache(ElementType.Action);
        _actionReleaseInstanceCache = elementManager.GetInstanceCache(ElementType.ActionRelease);
    }

    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        MUACSOMarkHold element_ = GetInstance(parent) as MUACSOMarkHold;
        if(element_ == null)
            return null;

        // The data height is scaled by the sequence's vertical scale; for example, a height of 2
        // with Scale.y 0.5 gives 1.0.
        element_.Init(bounds, y + MarkHeight, _height * sectionController.sequenceData.Scale.y, this);
        return element_;
    }
}

public class RTOvationData : ElementRuntimeData {
    public RTOvationData() {}

    public override ElementType elementType { get { return ElementType.Ovation; } }

    /// <summary>
    /// Spawns a MUACSOCoin at bounds.min, raised by MarkHeight.
    /// </summary>
    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        MUACSOCoin element_ = GetInstance(parent) as MUACSOCoin;
        if(element_ == null)
            return null;

        element_.Init(bounds.min, y + MarkHeight);
        return element_;
    }
}

public class RTMagicalBoxData : ElementRuntimeData {
    MagicalBoxRareLevel _rareLevel;

    public RTMagicalBoxData() {}

    public MagicalBoxRareLevel rareLevel { get { return _rareLevel; } }
    public override ElementType elementType { get { return ElementType.MagicalBox; } }

    /// <summary>
    /// The rarity is read from value 0; a missing index gives default(MagicalBoxRareLevel).
    /// </summary>
    public override void SetData(ElementManager elementManager, ElementData data) {
        base.SetData(elementManager, data);
        _rareLevel = data.GetEnumValue<MagicalBoxRareLevel>(0);
    }

    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        MUACSOMagicalBox element_ = GetInstance(parent) as MUACSOMagicalBox;
        if(element_ == null)
            return null;

        // Gets the full bounds and y without MarkHeight.
        element_.Init(bounds, y, _rareLevel);
        return element_;
    }
}

public class RTFloorData : ElementRuntimeData {
    int _length;
    ElementManager.InstanceCache _blockInstanceCache;

    public RTFloorData() {}

    public override ElementType elementType { get { return ElementType.Floor; } }

    /// <summary>
    /// Length comes from value 0; a missing or unparsable value gives 0. The FloorBlock pool is
    /// handed to the floor so it can build its blocks.
    /// </summary>
    public override void SetData(ElementManager elementManager, ElementData data) {
        base.SetData(elementManager, data);
        _length = data.GetIntValue(0);
        _blockInstanceCache = elementManager.GetInstanceCache(ElementType.FloorBlock);
    }

    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        MUACSOFloor element_ = GetInstance(parent) as MUACSOFloor;
        if(element_ == null)
            return null;

        element_.Init(_blockInstanceCache, bounds, y, _length);
        return element_;
    }
}

public class RTSlopeData : ElementRuntimeData {
    float _height;
    int _length;
    ElementManager.InstanceCache _blockInstanceCache;

    public RTSlopeData() {}

    public override float height { get { return _height; } }
    public override ElementType elementType { get { return ElementType.Slope; } }

    /// <summary>
    /// Value 0 is height and value 1 is length; the SlopeBlock pool feeds the slope's blocks.
    /// </summary>
    public override void SetData(ElementManager elementManager, ElementData data) {
        base.SetData(elementManager, data);
        _height = data.GetFloatValue(0);
        _length = data.GetIntValue(1);
        _blockInstanceCache = elementManager.GetInstanceCache(ElementType.SlopeBlock);
    }

    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        MUACSOSlope element_ = GetInstance(parent) as MUACSOSlope;
        if(element_ == null)
            return null;

        // Height is scaled by Scale.y the same way as in Hold.
        element_.Init(_blockInstanceCache, bounds, y, _height * sectionController.sequenceData.Scale.y, _length);
        return element_;
    }
}

public class RTSwingData : ElementRuntimeData {
    MusicSection _musicSection;
    int _length;
    float _swing;
    MUActAttr _holdSA;
    int _successLayer;
    ElementManager.InstanceCache _actionInstanceCache;
    ElementManager.InstanceCache _jumpInstanceCache;
    ElementManager.InstanceCache _holdInstanceCache;
    ElementManager.InstanceCache _actionReleaseInstanceCache;

    public RTSwingData() {}

    public int length { get { return _length; } }
    public float swing { get { return _swing; } }
    public MUActAttr holdSA { get { return _holdSA; } }
    public ElementManager.InstanceCache actionInstanceCache { get { return _actionInstanceCache; } }
    public ElementManager.InstanceCache jumpInstanceCache { get { return _jumpInstanceCache; } }
    public ElementManager.InstanceCache holdInstanceCache { get { return _holdInstanceCache; } }
    public ElementManager.InstanceCache actionReleaseInstanceCache { get { return _actionReleaseInstanceCache; } }
    public MusicSection musicSection { get { return _musicSection; } }
    public int successLayer { get { return _successLayer; } }
    public override ElementType elementType { get { return ElementType.Swing; } }

    /// <summary>
    /// Value 0 is length, value 1 is swing, value 2 is the hold attribute and value 3 is a layer
    /// name. The swing object is given this instance and reads all of these, plus the four pools,
    /// through the public getters.
    /// </summary>
    public override void SetData(ElementManager elementManager, ElementData data) {
        base.SetData(elementManager, data);
        _musicSection = data.parent.parent.parent.MusicSection;
        _length = data.GetIntValue(0);
        _swing = data.GetFloatValue(1);
        _holdSA = data.GetSAValue(2);
        // Four parent steps up is the sequence, which turns the layer name in value 3 into an
        // index.
        _successLayer = data.parent.parent.parent.parent.GetLayerIndex(data.GetStringValue(3));
        _actionInstanceCache = elementManager.GetInstanceCache(ElementType.Action);
        _jumpInstanceCache = elementManager.GetInstanceCache(ElementType.Jump);
        _holdInstanceCache = elementManager.GetInstanceCache(ElementType.Hold);
        _actionReleaseInstanceCache = elementManager.GetInstanceCache(ElementType.ActionRelease);
    }

    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        MUACSOSwing element_ = GetInstance(parent) as MUACSOSwing;
        if(element_ == null)
            return null;

        element_.Init(bounds, y, this);
        return element_;
    }
}

public class RTTrampolineData : ElementRuntimeData {
    int _successLayer;
    ElementManager.InstanceCache _jumpInstanceCache;

    public RTTrampolineData() {}

    public override ElementType elementType { get { return ElementType.Trampoline; } }
    public int successLayer { get { return _successLayer; } }

    /// <summary>
    /// Value 0 names the success layer; the Jump pool is handed to the trampoline.
    /// </summary>
    public override void SetData(ElementManager elementManager, ElementData data) {
        base.SetData(elementManager, data);
        _successLayer = data.parent.parent.parent.parent.GetLayerIndex(data.GetStringValue(0));
        _jumpInstanceCache = elementManager.GetInstanceCache(ElementType.Jump);
    }

    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        MUACSOTrampoline element_ = GetInstance(parent) as MUACSOTrampoline;
        if(element_ == null)
            return null;

        element_.Init(_jumpInstanceCache, bounds, y, _successLayer);
        return element_;
    }
}

public class RTRopeData : ElementRuntimeData {
    float _height;
    int _length;
    int _successLayer;

    public RTRopeData() {}

    public override ElementType elementType { get { return ElementType.Rope; } }
    public int length { get { return _length; } }
    public override float height { get { return _height; } }
    public int successLayer { get { return _successLayer; } }

    /// <summary>
    /// Value 0 is height, value 1 is length and value 2 names the success layer; successLayer is
    /// only exposed, not passed to Init.
    /// </summary>
    public override void SetData(ElementManager elementManager, ElementData data) {
        base.SetData(elementManager, data);
        _height = data.GetFloatValue(0);
        _length = data.GetIntValue(1);
        _successLayer = data.parent.parent.parent.parent.GetLayerIndex(data.GetStringValue(2));
    }

    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        MUACSORope element_ = GetInstance(parent) as MUACSORope;
        if(element_ == null)
            return null;

        element_.Init(bounds, y, _height * sectionController.sequenceData.Scale.y, _length);
        return element_;
    }
}

public class RTFireRingData : ElementRuntimeData {
    int _successLayer;
    ElementManager.InstanceCache _jumpInstanceCache;

    public RTFireRingData() {}

    public ElementManager.InstanceCache jumpInstanceCache { get { return _jumpInstanceCache; } }
    /// <summary>
    /// Height is fixed at 1.0 whatever the data holds.
    /// </summary>
    public override float height { get { return 1.0f; } }
    public override ElementType elementType { get { return ElementType.FireRing; } }
    public int successLayer { get { return _successLayer; } }

    /// <summary>
    /// Value 0 names the success layer; the Jump pool is exposed through jumpInstanceCache for the
    /// ring, which is given this instance.
    /// </summary>
    public override void SetData(ElementManager elementManager, ElementData data) {
        base.SetData(elementManager, data);
        _successLayer = data.parent.parent.parent.parent.GetLayerIndex(data.GetStringValue(0));
        _jumpInstanceCache = elementManager.GetInstanceCache(ElementType.Jump);
    }

    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        MUACSOFireRing element_ = GetInstance(parent) as MUACSOFireRing;
        if(element_ == null)
            return null;

        element_.Init(bounds, y, this);
        return element_;
    }
}

public class RTBalanceBallData : ElementRuntimeData {
    int _length;
    int _successLayer;

    public RTBalanceBallData() {}

    public override ElementType elementType { get { return ElementType.BalanceBall; } }
    public int successLayer { get { return _successLayer; } }

    /// <summary>
    /// Value 0 is length and value 1 names the success layer; Init receives only the length.
    /// </summary>
    public override void SetData(ElementManager elementManager, ElementData data) {
        base.SetData(elementManager, data);
        _length = data.GetIntValue(0);
        _successLayer = data.parent.parent.parent.parent.GetLayerIndex(data.GetStringValue(1));
    }

    public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        MUACSOBalanceBall element_ = GetInstance(parent) as MUACSOBalanceBall;
        if(element_ == null)
            return null;

        element_.Init(bounds, y, _length);
        return element_;
    }
}

/// <summary>
/// Lays a step's length out as equal cells. Each cell holds, for every layer slot, the rows whose
/// span starts in that cell.
/// </summary>
public class RTStepData {
    public class Row {
        RowData _data;
        MUBounds1 _bounds;

        public Row(RowData data_, MUBounds1 bounds_) {
            _data = data_;
            _bounds = bounds_;
        }

        public RowData data { get { return _data; } }
        public MUBounds1 bounds { get { return _bounds; } }
    }

    /// <summary>
    /// Rows that start inside one cell for one layer slot, each with its own span.
    /// </summary>
    public class Layer {
        List<Row> _rows = new List<Row>();

        public Layer() {}

        public IEnumerable<Row> rows { get { return _rows; } }

        public void AddRow(RowData row, MUBounds1 bounds) {
            _rows.Add(new Row(row, bounds));
        }
    }

    /// <summary>
    /// Slot 0 collects unnamed layers; named layer i uses slot i + 1.
    /// </summary>
    public class Cell {
        MUBounds1 _bounds;
        Layer[] _layers;

        public Cell(int layerCount_, MUBounds1 bounds_) {
            _bounds = bounds_;
            _layers = new Layer[layerCount_];
            for(int i = 0; i < layerCount_; i++) {
                _layers[i] = new Layer();
            }
        }

        public MUBounds1 bounds { get { return _bounds; } }
        public Layer[] layers { get { return _layers; } }
    }

    float _length;
    List<Cell> _cells = new List<Cell>();

    protected RTStepData() {}

    /// <summary>
    /// Returns null when the step has no MusicSection. The scale multiplies the section length into
    /// stage units.
    /// </summary>
    public static RTStepData New(StepData step, float scale) {
        if(step.MusicSection != null) {
            RTStepData stepData = new RTStepData();
            stepData.CreateRuntimeData(step, scale);
            return stepData;
        }
        
        return null;
    }

    public float length { get { return _length; } }
    public int cellCount { get { return _cells.Count; } }
    public IEnumerable<Cell> cells { get { return _cells; } }

    void CreateRuntimeData(StepData step, float scale) {
        _length = step.MusicSection.Length * scale;
        SequenceData seq = step.parent;
        // One extra slot for unnamed layers.
        int layerCount = seq.namedLayerCount + 1;
        int maxRows = 0;

        List<LayerData>[] layers = new List<LayerData>[layerCount];
        for(int i = 0; i < layers.Length; i++)
            layers[i] = new List<LayerData>();
        foreach(LayerData layer in step.Layers) {
            // Several layers may share a slot, and disabled layers are not filtered here.
            int index = layer.Name.IsNullOrEmpty() ? 0 : seq.GetLayerIndex(layer.Name) + 1;
            layers[index].Add(layer);
            if(maxRows < layer.Rows.Count)
                maxRows = layer.Rows.Count;
        }

        // With no rows in any layer, no cells are made and cellCount is 0.
        if(maxRows > 0) {
            float p = 0.0f;
            // Cell width is the length divided by the largest row count; for example, length 8 and
            // 4 rows give cells 0-2, 2-4, 4-6 and 6-8.
            float sx = _length / maxRows;
            for(int i = 0; i < maxRows; i++) {
                Cell newCell = new Cell(layerCount, new MUBounds1(p, p + sx));
                _cells.Add(newCell);
                p += sx;
            }

            int index1 = 0;
            foreach(List<LayerData> layers_ in layers) {
                foreach(LayerData layer in layers_) {
                    int cnt = layer.Rows.Count;
                    if(cnt == 0)
                        continue;

                    int a = 0;
                    int lastRow = -1;
                    p = 0.0f;
                    // Row spans use this layer's own row count, so a layer with fewer rows gets
                    // wider spans.
                    sx = _length / cnt;
                    foreach(Cell cell in _cells) {
                        // Because cnt is at most the cell count, row rises by at most one per cell
                        // and each row from 0 to cnt-1 starts in exactly one cell. Example: cnt 2
                        // over 4 cells gives rows 0, 0, 1, 1, so rows land in cells 0 and 2 with
                        // spans 0-4 and 4-8.
                        int row = (a * cnt) / _cells.Count;
                        if(row > lastRow) {
                            lastRow = row;
                            RowData rowData = layer.Rows.SafeGet(lastRow);
                            if(rowData != null) {
                                cell.layers[index1].AddRow(rowData, new MUBounds1(p, p + sx));
                            } else {
                                Debug.LogWarning(String.Empty);
                            }
                                
                            // p advances even when the row is missing, so later spans stay
                            // aligned.
                            p += sx;
                        }
                        a++;
                    }
                }
                // index1 advances per slot, not per layer, so layers sharing a slot fill the same
                // cell Layer.
                index1++;
            }
        }
    }
}

}

namespace Weltavan.ActionPart.Stage {

public class Data : UU.JWData {
    public Data() {}
}

/// <summary>
/// Serialized element: a type list, a y value, positional string values and a sub index, plus
/// runtime links that are rebuilt after loading.
/// </summary>
[Serializable]
public class ElementData : Data {
    [SerializeField] private List<string> type;
    [SerializeField] private float y;
    [SerializeField] private List<string> values;
    [SerializeField] private int sub;

    /// <summary>
    /// Not serialized; UpdateRuntimeData sets both.
    /// </summary>
    [NonSerialized] RowData _parent;
    [NonSerialized] ElementRuntimeData _runtimeData;

    public ElementData() {
        type = new List<string>();
        values = new List<string>();
    }

    public ElementData(ElementType type_) {
        type = new List<string>() { type_.ToString() };
        values = new List<string>();
    }

    public ElementData(ElementType type_, string value_) {
        type = new List<string>() { type_.ToString() };
        values = new List<string>() { value_ };
    }

    public List<string> Type { get { return type; } }
    public float Y { get { return y; } }
    public List<string> Values { get { return values; } }
    public int Sub { get { return sub; } }
    public RowData parent { get { return _parent; } }
    public ElementRuntimeData RuntimeData { get { return _runtimeData; } }

    /// <summary>
    /// Maps the fields to their serialized names; y and sub default to 0.
    /// </summary>
    protected override void PropertyProcess(PropertyProcessor proc, JWData parent) {
        proc.Property("type", ref type);
        proc.Property("y", ref y, 0);
        proc.Property("values", ref values);
        proc.Property("sub", ref sub, 0);
    }

    /// <summary>
    /// Gives None when the type list is missing or empty, or when its first entry does not parse.
    /// </summary>
    public ElementType ParseMainType() {
        ElementType elementType;
        if(type != null && type.Count > 0 && type[0].TryParseForEnum(out elementType)) {
            return elementType;
        }
        return ElementType.None;
    }

    /// <summary>
    /// This string is the key used for this element's pool.
    /// </summary>
    public string GetElementType() {
        return (type != null && type.Count > 0) ? type[0] : String.Empty;
    }

    /// <summary>
    /// Each positional getter returns a default (empty, 0, None or default(T)) for an index out of
    /// range instead of throwing.
    /// </summary>
    public string GetStringValue(int index) {
        return (index >= 0 && index < values.Count) ? values[index] : String.Empty;
    }

    /// <summary>
    /// float.TryParse without a provider uses the current culture's number format.
    /// </summary>
    public float GetFloatValue(int index) {
        float value;
        return (index >= 0 && index < values.Count && float.TryParse(values[index], out value)) ? value : 0.0f;
    }

    public int GetIntValue(int index) {
        int value;
        return (index >= 0 && index < values.Count && int.TryParse(values[index], out value)) ? value : 0;
    }

    public MUActAttr GetSAValue(int index) {
        return (index >= 0 && index < values.Count) ? values[index].ParseForEnum(MUActAttr.None) : MUActAttr.None;
    }

    public T GetEnumValue<T>(int index) {
        return (index >= 0 && index < values.Count) ? values[index].ParseForEnum(default(T)) : default(T);
    }

    /// <summary>
    /// The parent is set before runtime data is created, because SetData walks this link. Runtime
    /// data is null for an unregistered type.
    /// </summary>
    public void UpdateRuntimeData(ElementManager elementManager, RowData parent) {
        _parent = parent;
        _runtimeData = elementManager.CreateRuntimeData(this) as ElementRuntimeData;
    }

    /// <summary>
    /// Needs runtime data from UpdateRuntimeData; if it is null this call throws.
    /// </summary>
    public MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y) {
        return _runtimeData.CreateStageElement(sectionController, parent, bounds, y);
    }
}

[Serializable]
public class RowData : Data {
    [SerializeField] private List<ElementData> row;

    [NonSerialized] LayerData _parent;

    public RowData() {}

    public List<ElementData> Row { get { return row; } }
    public LayerData parent { get { return _parent; } }

    protected override void PropertyProcess(PropertyProcessor proc, JWData parent) {
        proc.DataProperty<ElementData>("row", ref row, this);
    }

    /// <summary>
    /// Sets its own parent before updating its elements, so they see the full chain.
    /// </summary>
    public void UpdateRuntimeData(ElementManager elementManager, LayerData parent) {
        _parent = parent;
        if(row != null) {
            foreach(var element in row) {
                element.UpdateRuntimeData(elementManager, this);
            }
        }
    }
}

[Serializable]
public class LayerData : Data {
    [SerializeField] private bool disabled;
    [SerializeField] private string name;
    [SerializeField] private List<RowData> rows;

    [NonSerialized] StepData _parent;
    [NonSerialized] bool _runtimeDisabled;

    public LayerData() {}

    public bool Disabled { get { return disabled; } }
    public string Name { get { return name; } }
    public List<RowData> Rows { get { return rows; } }
    public StepData parent { get { return _parent; } }
    public bool runtimeDisabled { get { return _runtimeDisabled; } set { _runtimeDisabled = value; } }

    protected override void PropertyProcess(PropertyProcessor proc, JWData parent) {
        proc.Property("disabled", ref disabled, false);
        proc.Property("name", ref name);
        proc.DataProperty<RowData>("rows", ref rows, this);
    }

    /// <summary>
    /// Copies the serialized disabled flag into the runtime flag, which resets any runtime change
    /// each time this runs; then it updates every row with this layer as parent.
    /// </summary>
    public void UpdateRuntimeData(ElementManager elementManager, StepData parent) {
        _parent = parent;
        _runtimeDisabled = disabled;
        if(rows != null) {
            foreach(var row in rows) {
                row.UpdateRuntimeData(elementManager, this);
            }
        }
    }
}

/// <summary>
/// Timing of one music section. Length and bar count are only filled in when the next section is
/// constructed, so the last section keeps 0 for both.
/// </summary>
public class MusicSection {
    public readonly MUMusicBase.Section section;
    public readonly int sectionIndex;
    public readonly float startTime;
    int barCount;
    float length;

    /// <summary>
    /// Sections must be constructed in order, each given its predecessor; the constructor
    /// back-fills the predecessor's length and bar count.
    /// </summary>
    public MusicSection(int index, MusicSection prev, MUMusicBase.Section ms, int samplingRate, int offset) {
        sectionIndex = index;
        section = ms;
        if(prev != null) {
            // Example: start 88200 samples, offset 0 and a 44100 rate give 2.0 seconds; a
            // predecessor starting at 0 gets a length of 2.0.
            startTime = (float)(ms.StartTimeSamples + offset) / (float)samplingRate;
            prev.length = startTime - prev.startTime;
            prev.barCount = ms.StartBar - prev.section.StartBar;
        } else {
            // The first section's start uses only the offset and ignores the section's own sample
            // position.
            startTime = (float)offset / (float)samplingRate;
        }
    }

    public int BarCount { get { return barCount; } }
    public float Length { get { return length; } }
    public string sectionName { get { return section != null ? section.Name : null; } }
}

}
