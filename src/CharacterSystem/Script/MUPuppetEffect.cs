/*
 * Drives a character part's movement trails, movement particles and foot-dust particles, and
 * pauses them while the linked time object is disabled. The moveEffect and footDust setters start
 * or stop their particle arrays through PlayParticleSystems. The isPause setter pauses or resumes
 * both arrays through UpdatePause. UpdateMoveTrail shows the trail renderers, and spins the trail
 * transform in a fixed-step loop, only while movement is on and not paused.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>キャラクターのパーツのエフェクトを操作するクラス</summary>
public class MUPuppetEffect : MUMonoBehaviourWithTimeObject
{
    [SerializeField]
    private TrailRenderer[] _moveTrailRenderers;

    [SerializeField]
    private Transform _moveTrailTransform;

    [SerializeField]
    private ParticleSystem[] _moveParticles;

    [SerializeField]
    private ParticleSystem[] _footDustParticles;

    private float _moveTrailRotationSpeed = 360f;

    private UULoopHandle _moveTrailAnim;

    private bool _moveEffect;

    private bool _footDust;

    private bool _isPause;

    public bool isPause
    {
        get { return _isPause; }
        set
        {
            if (_isPause != value)
            {
                _isPause = value;
                UpdatePause();
            }
        }
    }

    public bool moveEffect
    {
        get { return _moveEffect; }
        set
        {
            if (_moveEffect != value)
            {
                _moveEffect = value;
                UpdateMoveTrail();
                PlayParticleSystems(_moveParticles, value);
            }
        }
    }

    public float moveTrailRotationSpeed
    {
        get { return _moveTrailRotationSpeed; }
        set { _moveTrailRotationSpeed = value; }
    }

    public bool footDust
    {
        get { return _footDust; }
        set
        {
            // There is no change check here, but PlayParticleSystems skips the array when it is
            // already in the requested state.
            _footDust = value;
            PlayParticleSystems(_footDustParticles, value);
        }
    }

    protected override void OnChangedEnableOfTimeObject(UUTime obj)
    {
        isPause = !obj.enabled;
    }

    private void UpdatePause()
    {
        if (_isPause)
        {
            foreach (var p in _moveParticles) { p.Pause(); }
            foreach (var p in _footDustParticles) { p.Pause(); }
        }
        else
        {
            // Only the effects whose flag is still on are resumed, so a flag cleared during the
            // pause stays off.
            if (_moveEffect) { foreach (var p in _moveParticles) { p.Play(); } }
            if (_footDust) { foreach (var p in _footDustParticles) { p.Play(); } }
        }
        UpdateMoveTrail();
    }
        
    private void UpdateMoveTrail()
    {
        // Any running rotation loop is removed before a new one is created, so at most one loop
        // spins the trail.
        bool emission = _moveEffect && !_isPause;
        foreach (var tr in _moveTrailRenderers) { tr.enabled = emission; }
        UULoopHandle.Remove(ref _moveTrailAnim);
        if (emission)
        {
            _moveTrailAnim = UUExtEventDelegator.FixedLoop(this, () => {
                // With speed 360 and a deltaTime of 0.02, the transform turns 7.2 degrees about Z
                // on each fixed step.
                _moveTrailTransform.AddLocalEulerAngleZ(deltaTime * _moveTrailRotationSpeed);
                return true;
            }, true);
        }
    }

    private void PlayParticleSystems(ParticleSystem[] array, bool play)
    {
        // Only the first system stands for the whole array, and an empty array is left alone. A
        // paused system counts as playing, so turning it on while paused does not restart it.
        if (array.Length > 0 && (array[0].isPlaying || array[0].isPaused) != play)
        {
            if (play)
            {
                foreach (var ps in array) { ps.Play(); }
                // Systems started during a pause are frozen at once, and UpdatePause plays them
                // again on resume.
                if (_isPause) { foreach (var ps in array) { ps.Pause(); } }
            }
            else
            {
                foreach (var ps in array) { ps.Stop(); }
            }
        }
    }
}
