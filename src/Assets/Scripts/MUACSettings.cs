/*
 * Holds the per-scene setup that the inspector serializes: the music name, the actor and its
 * costumes, the camera mode, the opening, auto-collect and auto-zoom flags, a time scale, and
 * optional custom stage prefabs and motions. Every value is exposed through a read-only property.
 * The costumes property returns the serialized List object itself, so callers share it with this
 * component.
 */
using UnityEngine;

using System.Collections.Generic;

public class MUACSettings: UUMonoBehaviour {

  //--------------------------------------------
  // Variables
  //--------------------------------------------

    [SerializeField]
    private string _musicName;
    [SerializeField]
    private MUActorData _actorData = new MUActorData();
    [SerializeField]
    private List<MUCostumeData> _costumes = new List<MUCostumeData>();
    [SerializeField]
    private MUACScene.CameraMode _cameraMode;
    [SerializeField]
    private bool _hasOpening;
    [SerializeField]
    private bool _autoCollect;
    [SerializeField]
    private bool _autoZoom;
    [SerializeField]
    private float _timeScale;
    [SerializeField]
    private bool _useCustomStageElements;
    [SerializeField]
    private MUACScene.StageBaseElementPrefabs _customStageElements;
    [SerializeField]
    private bool _useCustomMotions;
    [SerializeField]
    private MUActor.OverrideMotions _customMotions;


  //--------------------------------------------
  // Property
  //--------------------------------------------

    public string musicName { get { return _musicName; } }
    public bool hasOpening { get { return _hasOpening; } }
    public bool autoCollect { get { return _autoCollect; } }
    public bool autoZoom { get { return _autoZoom; } }
    public float timeScale { get { return _timeScale; } }
    public MUActorData actorData { get { return _actorData; } }
    public List<MUCostumeData> costumes { get { return _costumes; } }

    /// <summary>
    /// Backing cache for costumeDictionary; it stays null until the property is first read.
    /// </summary>
    private MUCostumeDictionary _costumeDictionary;
    public MUCostumeDictionary costumeDictionary {
      // Built from _costumes on the first get and then returned as the same instance on every
      // later get; nothing here rebuilds it.
      get {
        if (_costumeDictionary == null) {
          _costumeDictionary = new MUCostumeDictionary(_costumes);
        }

        return _costumeDictionary;
      }
    }

    /// <summary>
    /// Each custom value has its own on/off flag, but the getters return the stored values whatever
    /// the flag says, so callers must check useCustomStageElements or useCustomMotions themselves.
    /// </summary>
    public bool useCustomStageElements { get { return _useCustomStageElements; } }
    public MUACScene.StageBaseElementPrefabs customStageElements { get { return _customStageElements; } }

    public bool useCustomMotions { get { return _useCustomMotions; } }
    public MUActor.OverrideMotions customMotions { get { return _customMotions; } }

    public MUACScene.CameraMode cameraMode  { get { return _cameraMode; } }
}
