/*
 * Turns a Spine `SkeletonGraphic` into a clickable character that hops, shows a speech balloon and
 * plays a voice line. `Start` runs `Initilize`, which adds a `BoxCollider` sized to the skeleton
 * and records the rest and raised positions. A click that raycasts onto an object with a
 * `SkeletonGraphic` disables that collider and picks a random clip and message. It then animates
 * the hit object between the raised and rest positions while the balloon scales up, and re-enables
 * the collider when done. Voice lines only play after `SetUpMessageVoice` has filled `_voiceDic`.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Spine.Unity;

public class MUTouchSpineCharactor: MonoBehaviour, IPointerClickHandler{

	[SerializeField] private Camera _camera;
	[SerializeField] private GameObject ballonObj;
	[SerializeField] private Text balloontext;
    [SerializeField] private SkeletonGraphic _spineObject;

    Vector3 fromPosition;
    Vector3 toPosition;
    private MUAudioVoice _audioVoice;
    [SerializeField,Multiline(2)]
	List<string> massegeList = new List<string>();

    [SerializeField]
    float padding_y=120;

    [SerializeField]
    float jumpamount=30;

	/// <summary>
	/// Mirrors and halves the world y, then adds `padding_y`; e.g. y 100 gives -50 + 120 = 70.
	/// </summary>
	private float PositionY(float posy){
		posy *= -1f;
		posy /= 2f;
		posy += padding_y;
		return posy;
	}

	void Start () {
		Initilize ();
	}

	public void Initilize(){

		// `fromPosition` and `toPosition` are set only in this branch, so they stay `Vector3.zero`
		// if a `BoxCollider` already exists.
		if(!this._spineObject.GetComponent<BoxCollider>()){
            var boxcollider = this._spineObject.gameObject.AddComponent <BoxCollider>();
            boxcollider.size = new Vector3(this._spineObject.SkeletonData.width,this._spineObject.SkeletonData.height,1);

            boxcollider.center=new Vector3(0,PositionY(this._spineObject.gameObject.transform.position.y),0);

            fromPosition = this._spineObject.gameObject.transform.position;
            // The raised point is `jumpamount` (default 30) above the rest point on y.
            toPosition = new Vector3(this._spineObject.transform.position.x,this._spineObject.transform.position.y+jumpamount,this._spineObject.transform.position.z);
        }
	}

    [SerializeField]
    string voicepath="Audio/DVOICE/Ayari/voice/Ayari_001";

	public void OnPointerClick( PointerEventData eventData ) {
		Ray	ray	=	_camera.ScreenPointToRay( eventData.position );
		RaycastHit	hit;
		if ( Physics.Raycast( ray, out hit ) ) {
			if ( hit.collider.gameObject.GetComponent<SkeletonGraphic>() != null ) {

                // Disabling the collider blocks further clicks on it until the finished callback
                // re-enables it.
                hit.collider.enabled = false;
				var anim = new UUUpdates();
                this.PlayMessageVoice();
 
                // Two queues run together: position over 0.2 between `toPosition` and
                // `fromPosition`, and balloon scale from zero to one over 0.25.
                anim.Play(new List<UUUpdate>(){
                    UUUpdateQueues.New(
                        UUStandardAnimation.GetEaseInOutList(
                            0.2f,
                            toPosition,
                            fromPosition,
                            val => { hit.collider.gameObject.transform.position = val; })),
                    UUUpdateQueues.New(UUStandardAnimation.GetEaseInOutList(
                            0.25f,
                            Vector3.zero,
                            Vector3.one,
                            val => { ballonObj.transform.localScale = val; }))
                },finished=>{
                    hit.collider.enabled=true;
                });

				// Steps the animation each frame by `Time.deltaTime`, using a loop tied to this
				// component.
				UUExtEventDelegator.Loop(
					this, () => {
						return anim.Update(Time.deltaTime);
					},
					true);
			}
		}
	}


	string GetRandomMassage() {
		// The integer `Random.Range` excludes its upper bound, so the index lies in 0..Count-1; an
		// empty list still yields 0 and the indexer throws.
		var index = Random.Range ( 0, massegeList.Count );
		return massegeList [index];
	}


    class PlayVoice{
        public	string        message;
        public	AudioClip     clip;

        public  PlayVoice( string msg, AudioClip c ){
            message = msg;
            clip    = c;
        }
    }

    Dictionary<int, PlayVoice> _voiceDic;

    public void SetUpMessageVoice( Dictionary<string, AudioClip> dic) {

        // Keys run 0..n-1 in enumeration order, so the random integer lookup in `PlayMessageVoice`
        // always finds an entry; each call replaces the previous set.
        _voiceDic = new Dictionary<int, PlayVoice>();
        int id = 0;
        foreach( KeyValuePair<string, AudioClip> kvp in dic ) {
            _voiceDic.Add( id++, new PlayVoice( kvp.Key, kvp.Value ) );
        }
    }

	void PlayMessageVoice() {

		// Without a prior `SetUpMessageVoice`, clicks animate but neither play audio nor change
		// the text. An empty dictionary throws `KeyNotFoundException` on the lookup of key 0.
		if(_voiceDic!=null) {

			// `MUAudioVoice` is added once, on first use, and reused afterwards.
			if(this._audioVoice == null){
				this._audioVoice = this.gameObject.AddComponent<MUAudioVoice>();
			}

			//送られてきた配列からランダムに選択
			var d = _voiceDic[Random.Range( 0, _voiceDic.Count )];
			this._audioVoice.Play( d.clip, 1.0f, false, 0, null);
			balloontext.text=d.message;
		}
	}

    /// <summary>
    /// Plays a given clip and message directly, with no need for `_voiceDic`.
    /// </summary>
    public void PlayMessageVoice( AudioClip clip, string msg ) {

        if(this._audioVoice == null){
            this._audioVoice = this.gameObject.AddComponent<MUAudioVoice>();
        }
        this._audioVoice.Play( clip, 1.0f, false, 0, null);
        balloontext.text = msg;
    }
}
