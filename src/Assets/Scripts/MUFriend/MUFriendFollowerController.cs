/*
 * Drives the follower actors held under two layout containers. SetUp gathers them into one list
 * and hooks their events. MoveActors runs a coroutine chain that may first fling every actor
 * outward, then slides the two rows in opposite directions while the actors face sideways, and
 * finally turns them forward and restores their UI. Which actors are visible is chosen by putting
 * each one on one of two layers. Reset stops every coroutine in the chain, and MoveActors calls it
 * first, so a new move replaces one in progress.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MUFriendFollowerController : MonoBehaviour
{
    [SerializeField]
    private GameObject _upperContainer;
    [SerializeField]
    private GameObject _lowerContainer;

    /// <summary>
    /// Start position of the row slide, and the place both containers are put back to after the
    /// burst; the lower row uses its negation.
    /// </summary>
    private Vector3 _overViewPos = (Vector3.right * 35);

    private List<MUFriendTouchActor> _followerActorList;

    /// <summary>
    /// The layer of this object is used for shown actors, and the layer just below it for hidden
    /// ones.
    /// </summary>
    private int _showLayer;
    private int _unShowLayer;

    private MUFriendTouchActor _currentActor;
    private MUFriendJWData.FollowerDataList _followerDataList;

    private float _duration = 4.0f;

    /// <summary>
    /// The nested coroutines are kept apart from _coAction because stopping the outer one does not
    /// stop coroutines it started, so Reset stops each one.
    /// </summary>
    private IEnumerator _coAction = null;
    private IEnumerator _coFinish = null;
    private IEnumerator _coBom    = null;

    public List<MUFriendTouchActor> followerContainer
    {
        get
        {
            return this._followerActorList;
        }
    }

    public MUFriendTouchActor currrentActor
    {
        get
        {
            return this._currentActor;
        }
    }

    public MUFriendJWData.FollowerDataList followerDataList
    {
        get
        {
            return _followerDataList;
        }
        set
        {
            this._followerDataList = value;
        }
    }

    public void UpdateSelectActor( MUFriendTouchActor select )
    {
        this._currentActor = select;
    }

    public void SetUp( System.Action<MUFriendJWData.FollowerData> action ,System.Action<string> updateSceneLabel)
    {
        this._followerActorList = new List<MUFriendTouchActor>();

        List<Transform> childUpperContainer = new List<Transform>();
        foreach( Transform child in this._upperContainer.transform ) {
            childUpperContainer.Add(child);
        }
        // Children are ordered by local x from largest to smallest; for example, x values 10, -5,
        // 3 become 10, 3, -5. Each x is truncated to int first, so 2.7 and 2.1 tie.
        childUpperContainer.Sort((a,b)=>(int)b.localPosition.x - (int)a.localPosition.x);
        
        // Each actor forwards detail, selection and scene-label events. Selection lands in
        // UpdateSelectActor, which feeds currrentActor.
        foreach( var child in childUpperContainer ) {
            MUFriendTouchActor actorPerson = child.GetComponent<MUFriendTouchActor>();
            actorPerson._showDetailCanvas += action;
            actorPerson._updateSelectActor += this.UpdateSelectActor;
            actorPerson._updateSceneLabel += updateSceneLabel;

            this._followerActorList.Add(actorPerson);
        }

        // Upper-row actors come first in the list and the lower row after them, so the list index
        // is the slot number used for data and layer choices.
        List<Transform> childLowerContainer = new List<Transform>();
        foreach( Transform child in this._lowerContainer.transform ) {
            childLowerContainer.Add(child);
        }
        childLowerContainer.Sort((a,b)=>(int)b.localPosition.x - (int)a.localPosition.x);

        foreach( var child in childLowerContainer ) {
            MUFriendTouchActor actorPerson = child.GetComponent<MUFriendTouchActor>();
            actorPerson._showDetailCanvas += action;
            actorPerson._updateSelectActor += this.UpdateSelectActor;
            actorPerson._updateSceneLabel += updateSceneLabel;

            this._followerActorList.Add(actorPerson);
        }

        this._showLayer = this.gameObject.layer;
        this._unShowLayer = this.gameObject.layer-1;
    }

    /// <summary>
    /// 力士を移動.
    /// </summary>
    public bool MoveActors( int actorValue , bool isBom = false)
    {
        this.Reset();
        // Always returns true; the move itself runs over later frames.
        this._coAction = this.coMoveActors(actorValue, isBom);
        this.StartCoroutine(this._coAction);
        return true;
    }

    private IEnumerator coBom()
    {
        // The grid layout is switched off so it does not override the positions set each frame
        // during the burst. It is switched back on once the containers are re-placed.
        this.SetGridEnable(false);

        // Actors step outward each frame until every one sits outside the world square from -30 to
        // 30 on x and y. An empty list ends this loop at once.
        while( !this._followerActorList.TrueForAll(IsBomFinish) ) {
            this.UpdateBom();
            yield return null;
        }

        this._upperContainer.transform.localPosition = this._overViewPos;
        this._lowerContainer.transform.localPosition = this._overViewPos;
        this.SetGridEnable(true);

        yield break;
    }

    private void SetGridEnable( bool enable )
    {
        this._upperContainer.GetComponent<GridLayoutGroup>().enabled = enable;
        this._lowerContainer.GetComponent<GridLayoutGroup>().enabled = enable;
    }

    private bool IsBomFinish( MUFriendTouchActor a )
    {
        float rangeValue = 30.0f;
        var pos = a.transform.position;
        if( (pos.x >= -rangeValue) && ( pos.x <= rangeValue) && ( pos.y >= -rangeValue ) && ( pos.y <= rangeValue ) ) {
            return false;
        }
        return true;
    }

    private void UpdateBom()
    {
        foreach( MUFriendTouchActor actorPerson in this._followerActorList ) {
            actorPerson.uiActive(false);

            // Halving the local position toward zero keeps its direction, so the normal points
            // from the container origin out through the actor. Each frame moves the actor 50 units
            // that way in x and y, leaves z unchanged, and spins it by 20 degrees along that axis.
            Vector3 direction_normal = Vector3.Normalize(Vector3.Lerp(actorPerson.transform.localPosition,Vector3.zero,0.5f));

            Vector3 direction  = direction_normal  * 50;
            Vector3 startPos   = actorPerson.transform.localPosition;

            actorPerson.transform.localPosition = new Vector3(startPos.x + direction.x ,startPos.y + direction.y,startPos.z);
            actorPerson.transform.Rotate(direction_normal * 20);
            actorPerson.actor.motion = MUActor.MotionID.SwingLoop;

        }
    }

    private IEnumerator coMoveActors( int actorValue , bool isBom = false )
    {
        if( isBom ) {
            this._coBom = this.coBom();
            yield return this.StartCoroutine(this._coBom);
        }

        float movespeed = 1.0f;

        // The upper row is tweened from _overViewPos toward Vector3.left, and the lower row from
        // its mirror toward Vector3.right. Both run over _duration with ease-in-out, so the rows
        // slide in opposite directions.
        uTools.uTweenPosition.Begin(this._upperContainer, _overViewPos, Vector3.left  * movespeed, _duration, 0.0f).easeType = uTools.EaseType.easeInOutQuad;
        uTools.uTweenPosition.Begin(this._lowerContainer, _overViewPos * -1 , Vector3.right * movespeed , _duration, 0.0f).easeType =  uTools.EaseType.easeInOutQuad;

        // One frame passes after the tweens start before the actors are turned and given data.
        yield return null;

        this.MoveActorAction(actorValue, movespeed);

        yield return new WaitForSeconds(_duration);


        this._coFinish = this.coFinishActorAction();
        yield return this.StartCoroutine(this._coFinish);
    }

    private void MoveActorAction(int actorValue , float movespeed)
    {

        int counter = 0;
        foreach( MUFriendTouchActor actorPerson in this._followerActorList ) {
            actorPerson.uiActive(false);
            actorPerson.actor.motion = MUActor.MotionID.Idle;
            actorPerson.transform.LookAt(Vector3.zero);
            // The first half of the list turns to 90 degrees and the rest to 270. With 8 actors,
            // (8+1)/2 is 4, so slots 0 to 3 get 90; with 7 actors it is also 4.
            float  rotateValue = ( counter < (this._followerActorList.Count + 1) / 2 ) ? 90.0f : 270.0f;
            uTools.uTweenRotation.Begin(actorPerson.gameObject, actorPerson.transform.localRotation.eulerAngles  ,  Vector3.up * rotateValue ,0.0f, 0.1f);
            // Slot n gets follower n from the list. Slots past the end of the list keep the data
            // they already had.
            if( this._followerDataList.followerDataList.Count > counter ) {
                actorPerson.followerData = this._followerDataList.followerDataList[counter];
                actorPerson.UpdateInfo(false);
            }
            actorPerson.actor.moveSpeed = movespeed;
            // Slots below actorValue go on the shown layer. For example, actorValue 4 shows slots
            // 0 to 3 and moves the rest to the hidden layer.
            var layer = (counter++ < actorValue) ? this._showLayer : this._unShowLayer;
            UUExt.SetLayerToAll(actorPerson.gameObject,layer);
        }
    }

    private IEnumerator coFinishActorAction()
    {
        foreach( var follower in this._followerActorList ) {
            // Rotations tween back to zero over 0.3 seconds, and the wait below matches that time,
            // so the UI comes back only once the actors face forward.
            uTools.uTweenRotation.Begin(follower.gameObject, follower.transform.localRotation.eulerAngles  ,  Vector3.zero,0.3f, 0.0f);
            follower.actor.moveSpeed = 0 ;
        }


        yield return new WaitForSeconds(0.3f);
        foreach( var follower in _followerActorList ) {
            follower.uiActive(true);
        }

        foreach( var follower in _followerActorList ) {
            // Only actors whose icon is enabled wave with the enjoy emotion.
            if( follower.iconEnable ) {
                follower.actor.emotion = MUActor.EmotionID.Enjoy;
                follower.actor.motion  = MUActor.MotionID.WaveHands;
            }
        }
    }

    public void Reset()
    {
        if( this._coAction != null) {
            this.StopCoroutine(this._coAction);
        }
        if( this._coFinish != null ) {
            this.StopCoroutine(this._coFinish);
        }
        if( this._coBom != null ) {
            this.StopCoroutine(this._coBom);
        }
        this._coAction = null;
        this._coFinish = null;
        this._coBom    = null;

    }


    /// <summary>
    /// Gives an actor a random character and costume, each from 1 to 8 because Random.Range with
    /// ints excludes its upper bound. Colour, group and separation are fixed at 1 and the emotion
    /// is set to none. UpdateInfo is then called with true or false at even odds.
    /// </summary>
    private void RandomModel( MUFriendTouchActor follower )
    {
        MUActorAppearance.Elements appearance = new MUActorAppearance.Elements();
        appearance.chara           = Random.Range(1,9);
        appearance.costume         = Random.Range(1,9);
        appearance.costumeColor    = 1;
        appearance.costumeGroup    = 1;
        appearance.costumeSeparate = 1;
        follower.actor.appearance = appearance;
        if( Random.Range(0,2) == 0 ) {
            follower.actor.emotion = MUActor.EmotionID.None;
            follower.UpdateInfo(true);
        }
        else {
            follower.actor.emotion = MUActor.EmotionID.None;
            follower.UpdateInfo(false);
        }   
    }

}
