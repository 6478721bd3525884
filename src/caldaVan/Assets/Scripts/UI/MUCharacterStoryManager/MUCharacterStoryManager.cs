/*
 * Sets up the character story scene. It takes a character ID from SetupData and asks the server
 * for that character's story list. Once the server responds, it parses the list into
 * CharacterStoryData and collects resource requests from the actor, background and menu canvases.
 * It loads them as one group and then builds the list view. Progress is reported as 10% after the
 * server reply, and the remaining 90% follows the group load. The nested JWData types list the
 * JSON keys each story and its reward are read from.
 */
using UnityEngine;
using System.Collections.Generic;
using UU;

public class MUCharacterStoryManager : MUScene 
{
    private const string ROOT_PATH = "ChatacterStory/";
	[SerializeField] private MUCharacterStoryActor _actorCanvas;
	[SerializeField] private MUCharacterStoryBackGround _uiBackground;
    [SerializeField] private MUCharacterStoryUIMenu _uiCanvas;

    [SerializeField] private List<CharacterStoryData> _dataList;
    private CharacterStoryData _csd;
    private int _cID;

    /// <summary>
    /// The constructor is private, so instances come only from New, which sets the character ID
    /// once.
    /// </summary>
    public class SetupData {
    	private int _characterId;
    	private SetupData() { }

    	public int characterId { get { return _characterId; } }

    	public static SetupData New( int characterId_) {
    		return new SetupData { _characterId = characterId_ };
    	}
    }

    [System.Serializable]
    public class CharacterStoryData : UU.JWData {

    	/// <summary>
    	/// This list is filled by PropertyProcess, and the UI menu sorts and reads it.
    	/// </summary>
    	public List<Info> _csdList;

    	protected override void PropertyProcess(PropertyProcessor proc, JWData parent ) {

    		JWDataList<Info> DateList = null;
    		proc.DataProperty("list",ref DateList,this);

    		// The list is created only if it is missing, and parsed entries are added to what it
    		// already holds.
    		if (_csdList == null) {
    			_csdList = new List<Info>();
    		}
    		// Each Info from the parsed "list" property is added in server order; sorting happens
    		// later in the menu.
    		foreach (var info in DateList) {
    			_csdList.Add(info);
    		}
    	}

	[System.Serializable]
	public class Info : UU.JWData {

        /// <summary>
        /// The list item view uses these values to choose its look; UNLOCK is the state parsed from
        /// the server's "locked" status.
        /// </summary>
        public enum BUTTON_STATE
        {
            YET,
            UNLOCK,
            PLAYING,
            FINISHED,
        }

        [SerializeField] private int _novelNo;
        [SerializeField] private int _unlockValue;
        [SerializeField] private int _userStoryId;
        [SerializeField] private int _unlockSubValue;

        [SerializeField] private int _index;
        [SerializeField] private string _title;
        [SerializeField] private string _summary;
        [SerializeField] private string _scriptId;

        [SerializeField] private string _unlockType;

        [SerializeField] private string _unlocktext;

        [SerializeField] private BUTTON_STATE _status;
        
        public class RewardData : UU.JWData {

            private int _contentId;
            private int _num;
            private string _contentKind;
            private string _resourceId;
            private string _name;
            private string _summary;
            
            
            public RewardData() {
            }

            public int contentId {
                get { return _contentId;}
            }
            public int num {
                get { return _num;}
            }
            public string contentKind {
                get { return _contentKind;}
            }
            public string resourceId {
                get { return _resourceId;}
            }
            public string name {
                get { return _name;}
            }
            public string summary {
                get { return _summary;}
            }
            
            protected override void PropertyProcess(PropertyProcessor proc, JWData parent ) {
                proc.Property("contentId", ref _contentId, 0);
                proc.Property("num", ref _num, 0);
                proc.Property("contentKind", ref _contentKind, string.Empty);
                proc.Property("resourceId", ref _resourceId, string.Empty);
                proc.Property("name", ref _name, string.Empty);
                proc.Property("summary", ref _summary, string.Empty);

            }
        }

        private RewardData _rewardData;
        
        public RewardData rewardData {get {return _rewardData;} }
        
        public int novelNo {

            get { return _novelNo;}

        }
        public int userStoryId {

            get { return _userStoryId;}
            
        }
        
        public int index {
            get { return _index;}
        }
        public string scriptid {
            get { return _scriptId;}
        }
        public string title {
            get { return _title;}
        }
        public string summary {
            get { return _summary;}
        }
        public BUTTON_STATE status {
            get { return _status;}
        }

        public string unlockType {
            get { return _unlockType;}
        }
        public int unlockValue {
            get { return _unlockValue;}
        }
        public int unlockSubValue {
            get { return _unlockSubValue;}
        }
        public string unlocktext {
            get { return _unlocktext;}
        }
    
        protected override void PropertyProcess(PropertyProcessor proc, JWData parent ) {
            proc.Property("novelNo",ref _novelNo ,0);
            proc.Property("scriptId",ref _scriptId ,string.Empty);
            proc.Property("userStoryId",ref _userStoryId ,0);
            proc.Property("index",ref _index ,0);
            // The server's "name" key fills the title field.
            proc.Property("name",ref _title ,string.Empty);
            proc.Property("summary",ref _summary ,string.Empty);
            proc.Property("unlockType", ref _unlockType,string.Empty);
            proc.Property("unlockValue", ref _unlockValue,0);
            proc.Property("unlockSubValue", ref _unlockSubValue,0);
            proc.Property("unlockText", ref _unlocktext,string.Empty);

            // The reward is parsed as a nested JWData object with this Info as its parent.
            proc.DataProperty("reward",ref _rewardData,this);
            
            // Turns the status string into an enum value using this table of four keys.
            proc.ValueFromStringProperty("status",ref _status,new Dictionary<string,BUTTON_STATE>{
                {"yet",BUTTON_STATE.YET},{"locked",BUTTON_STATE.UNLOCK},{"playing",BUTTON_STATE.PLAYING},{"finished",BUTTON_STATE.FINISHED}});

            }

         }
	}

    protected override object GetStandAloneData () {
        // Used when the scene is run on its own, with character 1.
        return SetupData.New(1);
    }

    public override void SetupScene (object data, System.Action<float> progress, System.Action completion) {
        SetupData sData = data as SetupData;
        if (sData == null) {
        	// Any data that is not a SetupData, null included, falls back to character 6.
        	sData = SetupData.New(6);
        }

        _cID = sData.characterId;

        // Everything after this point runs in the server callback, so resources are only requested
        // once the story list has arrived.
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Novel.Actor.List(_cID,(api,responce) => {
        	progress.Invoke(0.1f);
        	 // _csd has to be set here, before the group load, because the load completion
        	 // callback reads it.
        	 _csd = UU.JWData.Create<CharacterStoryData>(responce.data);

            List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
            
            // Each canvas adds its own requests to one shared list, so they all load as one group.
            _actorCanvas.AddResourcesRequests(requests, _cID);
            _uiBackground.AddResourcesRequests(requests);
            _uiCanvas.AddResourcesRequests(requests,_cID);

        	UUResources.RequestGroup.LoadGroup(requests.ToArray(), result => {
                // The view is built before completion is signalled, so the scene counts as ready
                // only once the list has been filled.
                _uiCanvas.CreateView(_csd, sData);
                completion();
            }, pv => {
            	// Maps the group progress into the range 0.1 to 1.0; for example, half loaded
            	// reports 0.55.
            	progress.Invoke(0.1f + pv * 0.9f);
            });
        }));
    }

    protected override GameObject GetDialogRoot () {
        // Dialogs are rooted on the menu canvas's menu reference object.
        return _uiCanvas.GetDialogRoot();
    }
}
