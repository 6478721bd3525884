/*
 * Draws a sagging rope as a nine-vertex mesh with a matching three-point edge collider, and lets
 * the actor ride it. Init places the rope, builds the mesh and waits for the actor to land on the
 * collider. Landing calls GetOnRope, which swaps the landing listener for jump and mark listeners,
 * starts the actor's rope run and animates the sag in. Setting deflectionX then slides the low
 * point along the rope. Jumping, a missed mark or passing the far end calls GetOffRope, which ends
 * the run and animates the sag out.
 */
using Weltavan.ActionPart;
using Weltavan.ActionPart.Stage;
using UnityEngine;

public class MUACSORope : MUACStageElement
{
    const float RopeDiameter = 0.3f;
    const float RopeRadius = RopeDiameter / 2;
    /// <summary>
    /// Full sag depth when _deflectionBounce is 1 and the low point is mid-rope; the negative value
    /// pulls the rope down.
    /// </summary>
    const float DeflectionMax = -1.6f;

    [SerializeField] MeshRenderer _meshRenderer;
    [SerializeField] MeshFilter _meshFilter;
    [SerializeField] EdgeCollider2D _edgeCollider;
    [SerializeField] float _deflectionPoint;
    [SerializeField] float _length;
    [SerializeField] float _height;
    [SerializeField] float _deflection;

    /// <summary>
    /// Top corners sit 30 degrees above the centre: 0.15 × sin 30° = 0.075 up and 0.15 × cos 30° ≈
    /// 0.13 to each side in z, with the bottom corner at -0.15.
    /// </summary>
    static readonly float RopeTop = RopeRadius * Mathf.Sin(Mathf.PI * (1f / 6));
    static readonly float RopeSide = RopeRadius * Mathf.Cos(Mathf.PI * (1f / 6));

    /// <summary>
    /// Vertices come in rings of three (bottom, top -z, top +z) at the start, the sag point and the
    /// end; these indices cap the start and end rings and join neighbouring rings with two faces
    /// per side.
    /// </summary>
    static readonly int[] Triangles = {
        2,1,0, 0,1,3,
        1,4,3, 1,2,5, 1,5,4,
        2,0,3, 2,3,5,
        3,4,6, 4,7,6, 4,5,8, 4,8,7,
        5,3,6, 5,6,8,
        6,7,8
    };

    static Vector3[] CreateVertices(float l, float h, float wp = 0, float wpy = 0)
    {
        float r = RopeRadius;
        float t = RopeTop;
        float s = RopeSide;

        // Height of the straight start-to-end line at x = wp, so the middle ring starts on the
        // unsagged slope; with the default wp of 0 it sits on the start ring.
        float wwh = (h * wp) / l;

        return new[]
        {
            new Vector3(0, -r, 0), new Vector3(0, t, -s), new Vector3(0, t, s),
            new Vector3(wp, -r +wwh +wpy, 0), new Vector3(wp, t +wwh +wpy, -s), new Vector3(wp, t +wwh +wpy, s),
            new Vector3(l, -r +h, 0), new Vector3(l, t +h, -s), new Vector3(l, t +h, s)
        };
    }

    static Vector2[] CreateUV(float l, float s, float wp = 0)
    {
        float wpn = wp / l;

        return new[]
        {
            new Vector2(0.5f, 0), new Vector2(0, 0), new Vector2(1, 0),
            new Vector2(0.5f, wpn *s), new Vector2(0, wpn *s), new Vector2(1, wpn *s),
            new Vector2(0.5f, s), new Vector2(0, s), new Vector2(1, s)
        };
    }

    static void SetVertices(Vector3[] vtxs, float wp, float wpy)
    {
        float r = RopeRadius;
        float t = RopeTop;

        // Only the middle ring moves; wpy is the sag point's full height, slope included, so no
        // slope term is added here.
        vtxs[3].x = vtxs[4].x = vtxs[5].x = wp;

        vtxs[3].y = -r + wpy;
        vtxs[4].y = t + wpy;
        vtxs[5].y = t + wpy;
    }

    static void SetUV(Vector2[] uv, float s, float wpn)
    {
        uv[3].y = uv[4].y = uv[5].y = wpn * s;
        uv[6].y = uv[7].y = uv[8].y = s;
    }


    public override float length { get { return _length; } }

    public float deflectionX
    {
        get { return transform.localPosition.x + _deflectionPoint; }

        set
        {
            _deflectionPoint = value - transform.localPosition.x;

            if (_deflectionPoint < 0)
            {
                _deflectionPoint = 0;
            }
            else if (_deflectionPoint > _length && !_capture)
            {
                _capture = true;

                _deflectionPoint = _length;

                GetOffRope();
                MUACScene.instance.CaptureObject(ElementType.Rope, MUNotesHitLevel.Over);
            }

            UpdateDeflection();
            UpdateMesh();
        }
    }

    public float deflectionY { get { return transform.localPosition.y + _deflection; } }

    protected override void OnRelease()
    {
        base.OnRelease();

        MUACActorController actor = MUACScene.instance.actor;
        actor.onChangedGround -= OnChangedGround;
        actor.onJumped -= OnJumped;

        Weltavan.ActionPart.MUACPlayData data = MUACScene.instance.playData;
        if (data != null)
            data.onGetMark -= OnGetMark;
    }


    public void Init(MUBounds1 bounds, float y, float height, int length)
    {
        transform.SetLocalPositionXY(bounds.min, y);
        _edgeCollider.enabled = true;

        _getOnAvatar = null;
        _capture = false;

        _height = height;
        _length = bounds.size * length;

        MUACScene.instance.actor.onChangedGround += OnChangedGround;

        InitMesh();
    }

    float GetDeflection()
    {
        // depPer is how far along the rope the low point sits, from 0 to 1. The sine term peaks
        // mid-rope and vanishes at both ends, and it is added to the straight slope. With bounce
        // 1, height 2 and the point at half length: -1.6 × 1 + 0.5 × 2 = -0.6.
        float depPer = (_deflectionPoint / _length);
        return _deflectionBounce * DeflectionMax * Mathf.Sin(Mathf.PI * depPer) + depPer * _height;
    }

    void UpdateDeflection()
    {
        _deflection = GetDeflection();
    }

    float GetUVScale()
    {
        // The texture repeats every 10.24 units along the rope, so a rope 20.48 long gets v up to
        // 2.
        return _length / 10.24f;
    }

    void OnJumped()
    {
        // A jump keeps the collider enabled and restores the landing listener, so landing on the
        // rope again reattaches the actor.
        GetOffRope(false);
        MUACScene.instance.CaptureObject(ElementType.Rope, MUNotesHitLevel.Over);
    }

    void OnGetMark(MUNotesHitLevel hitLevel)
    {
        if (hitLevel == MUNotesHitLevel.Miss)
            GetOffRope();
    }

    void OnChangedGround(Collider2D collider)
    {
        if (_edgeCollider != collider)
            return;

        GetOnRope(MUACScene.instance.actor);
    }

    void UpdateMesh()
    {
        SetVertices(_vertices, _deflectionPoint, _deflection);
        SetUV(_uv, GetUVScale(), _deflectionPoint / _length);

        _mesh.vertices = _vertices;
        _mesh.uv = _uv;

        // The collider's end points stay as InitMesh set them, and only its middle point follows
        // the sag; InitMesh must have run first.
        _colliderEdge[1] = new Vector2(_deflectionPoint, _deflection);
        _edgeCollider.points = _colliderEdge;
    }

    Vector3[] _vertices;
    Vector2[] _uv;
    Vector2[] _colliderEdge;
    Mesh _mesh;

    float _deflectionBounce;

    void InitMesh()
    {
        // メッシュ
        _vertices = CreateVertices(_length, _height);
        _uv = CreateUV(_length, GetUVScale());

        _mesh = new Mesh();
        _mesh.vertices = _vertices;
        _mesh.uv = _uv;
        _mesh.triangles = Triangles;

        // コライダー
        _colliderEdge = new[]
        {
           new Vector2(0, 0), new Vector2(0, 0), new Vector2(_length, _height)
        };
        _edgeCollider.points = _colliderEdge;

        _meshFilter.sharedMesh = _mesh;
    }

    void Play(UUUpdate obt)
    {
        this.Loop(delegate {
            return obt.Update(MUACScene.deltaTime);
        });
    }

    MUACActorController _getOnAvatar;

    public void GetOnRope(MUACActorController actor = null)
    {
        if (actor != null)
        {
            // If the same actor arrives again, return early so the handlers are not added twice.
            if (_getOnAvatar == actor)
                return;
            _getOnAvatar = actor;

            actor.onChangedGround -= OnChangedGround;
            actor.onJumped += OnJumped;
            Weltavan.ActionPart.MUACPlayData data = MUACScene.instance.playData;
            if (data != null)
                data.onGetMark += OnGetMark;
            actor.StartRopeRun(this);
        }

        var anim = new MUStandardAnimationController();
        // Each animated value is written to _deflectionBounce and rebuilds the sag and mesh.
        // Target 1 gives full sag. With no actor, only this bounce replays.
        anim.PlayBounce(0.5f, _deflectionBounce, 1,
        delegate (float v)
        {
            _deflectionBounce = v;
            UpdateDeflection();
            UpdateMesh();
        });

        Play(anim);
    }

    bool _capture = false;

    public void GetOffRope()
    {
        GetOffRope(true);
    }

    public void GetOffRope(bool trueOff)
    {
        if (_getOnAvatar != null)
        {
            _getOnAvatar.onJumped -= OnJumped;
            Weltavan.ActionPart.MUACPlayData data = MUACScene.instance.playData;
            if (data != null)
                data.onGetMark -= OnGetMark;

            MUACScene.instance.actor.EndRopeRun(this);
            // A full drop disables the collider, so the rope cannot be landed on again until Init;
            // after a jump the rope instead listens for landing again.
            if (trueOff)
                _edgeCollider.enabled = false;
            else
                _getOnAvatar.onChangedGround += OnChangedGround;

            _getOnAvatar = null;
        }

        var anim = new MUStandardAnimationController();
        // Target 0 eases the sag out and leaves the straight line from start to end.
        anim.PlayBounce(0.5f, _deflectionBounce, 0,
        delegate (float v)
        {
            _deflectionBounce = v;
            UpdateDeflection();
            UpdateMesh();
        });

        Play(anim);
    }
}
