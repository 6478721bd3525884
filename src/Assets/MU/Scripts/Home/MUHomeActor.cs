/*
 * Controller for an actor placed on the home screen. It exposes its serialized slot number and
 * favorite flag, plus a point above the actor's root to look at. It also plays a short jump on its
 * own transform when picked, starting and ending at the current position.
 */
using UnityEngine;
using UU;

public class MUHomeActor : MUActorController {
    public int positionNo {
        get { return _positionNo; }
    }

    public bool favoriteActor {
        get { return _favoriteActor; }
    }

    public Vector3 lookAtPosition{
        // Aims 40% of the bounds height above the root. For example, a bounds height of 2 gives a
        // point 0.8 above the root.
        get { return _actor.rootTransform.position + new Vector3(0, _actor.bounds.size.y * 0.4f, 0); }
    }

    protected override bool autoCreateActor {
        get { return true; }
    }

    protected override bool autoLoading {
        get { return false; }
    }

    [SerializeField]
    private int _positionNo;

    [SerializeField]
    private bool _favoriteActor;
    
    private UUUpdate _pickAnim;

    public void PickAnimation() {
        var position = transform.position;
        var anim = UUStandardAnimation.GetJump(0.2f, 0, position, position, -200, (Vector3 v) => {
            transform.position = v;
        }, (bool finished) => {
            _pickAnim = null;
        });
        // Any jump still running is stopped before the new one is stored, so repeated picks never
        // leave two animations writing the same transform.
        UUUpdate.Stop(_pickAnim);
        _pickAnim = anim;
        this.FixedLoop(delegate {
            return anim.Update(deltaTime);
        });
    }
}
