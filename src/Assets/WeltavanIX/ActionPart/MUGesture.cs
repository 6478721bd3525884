/*
 * Turns a press, a stream of pointer positions and a release into tap, flick and release events.
 * Press starts sampling. Each Update after that stores a point, and on the fifth point the gesture
 * is judged from the averaged velocities and sampling stops. Release fires a tap if no judgement
 * was made, then always fires release. Listeners subscribe through the events object.
 */
using UnityEngine;

public class MUGesture
{
    /// <summary>
    /// One sampled position plus its velocity toward the next sample; the velocity stays zero until
    /// the next point arrives.
    /// </summary>
    private struct Track
    {
        private Vector2 _point;
        private Vector2 _velocity;

        public Vector2 point { get { return _point; } }

        public Vector2 velocity { get { return _velocity; } }

        public void SetVelocity(Vector2 nextPoint, float deltaTime)
        {
            // The displacement to the next point is multiplied by the frame's deltaTime, and
            // FlickThreshold is compared against this scaled value.
            _velocity = (nextPoint - _point) * deltaTime;
        }

        public void Set(Vector2 point_)
        {
            _point = point_;
            _velocity = Vector2.zero;
        }
    }

    private const float FlickThreshold = 0.15f;
    private const int TrackFrame = 5;
    private const int TrackEnd = TrackFrame + 1;

    private Track[] _tracks = new Track[TrackFrame];
    /// <summary>
    /// While idle the count equals TrackEnd, so Update takes no samples until Press resets it to 0.
    /// </summary>
    private int _trackCount = TrackEnd;
    private MUGestureEvents _events = new MUGestureEvents();

    public MUGesture() { }

    public MUGestureEvents events { get { return _events; } }

    protected void AddTrack(Vector2 point)
    {
        if (_trackCount == 0)
        {
            _tracks[_trackCount].Set(point);
        }
        else
        {
            // The count never reaches 5 here, because JudgeEvent ends tracking as soon as the
            // fifth point is stored.
            _tracks[_trackCount - 1].SetVelocity(point, Time.deltaTime);
            _tracks[_trackCount].Set(point);
        }
        _trackCount++;
    }

    protected void JudgeEvent()
    {
        if (_trackCount == _tracks.Length)
        {
            // 平均速度を算出
            Vector2 totalVelocity = Vector2.zero;
            int end = _tracks.Length - 1;
            // Only tracks 1 to 3 are summed, so the divisor is 3. For example, a sum of (0.3, 0)
            // gives 0.3 / 3 = 0.1, which is below 0.15, so this is a tap.
            for (int i = 1; i < end; i++)
            {
                totalVelocity += _tracks[i].velocity;
            }
            float meanValue = (totalVelocity.magnitude / (end - 1));
            totalVelocity.Normalize();
            if (meanValue >= FlickThreshold)
            {
                _events.InvokeFlick(totalVelocity);
            }
            else
            {
                _events.InvokeTap();
            }
            End();
        }
    }

    private void Start()
    {
        _trackCount = 0;
    }

    private void End()
    {
        _trackCount = TrackEnd;
    }

    public void Update(Vector2 position)
    {
        if (_trackCount != TrackEnd)
        {
            AddTrack(position);
            JudgeEvent();
        }
    }

    public void Press()
    {
        Start();
    }
    
    public void Release()
    {
        // Fewer than five samples were taken since Press, so the touch counts as a tap.
        if (_trackCount != TrackEnd)
        {
            _events.InvokeTap();
            End();
        }
        _events.InvokeRelease();
    }
}
