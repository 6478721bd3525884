using UnityEngine;
using UnityEngine.UI;
using UU;

/// <summary>
/// A floating balloon button that pops out from the world origin to the position it had in the
/// scene. Awake records that position, collapses the button to zero scale and alpha, and
/// deactivates the object. SetIsShown tweens the shared _position and _scale fields. Update reads
/// them every frame to bob and scale the button and to draw a line from its edge toward the origin.
/// </summary>
public class MUHomeBalloonButton : MonoBehaviour {
    [SerializeField]
    protected MUUIButton _button;

    [SerializeField]
    private CanvasGroup _buttonAnim;

    [SerializeField]
    private Image _line;

    private UUUpdate _anim;

    public bool isShown {
        get { return _isShown; }
    }

    private Vector3 _basePosition;
    private Vector3 _position;
    private float _scale;
    private float _time;

    private bool _isShown;

    protected virtual void Awake() {
        _basePosition = transform.position;
        _buttonAnim.transform.position = Vector3.zero;
        _buttonAnim.transform.SetLocalScaleXYZ(0);
        _buttonAnim.alpha = 0;
        // A random phase keeps several balloons from bobbing in step.
        _time = Random.value * 100;
        gameObject.SetActive(false);
    }

    public void Show() {
        SetIsShown(true);
    }

    public void Hide() {
        SetIsShown(false);
    }

    public void SetIsShown(bool value) {
        // Repeated calls with the current state are ignored, so a running tween is not restarted.
        if (_isShown == value) {
            return;
        }
        _isShown = value;
        // The tween starts from the current position and scale, so reversing halfway through
        // continues smoothly.
        var startPos = _buttonAnim.transform.position;
        var endPos = value ? _basePosition : Vector3.zero;
        var startScale = _buttonAnim.transform.localScale.x;
        var endScale = value ? 1f : 0f;
        // The object is activated before the tween so Update runs during it. It is deactivated
        // only when a hide tween actually finishes.
        if (value) {
            gameObject.SetActive(true);
        }
        UUUpdate.Stop(_anim);
        var anim = UUAnimation.NewEaseInOut(0.5f, delegate(float d) {
            _position = Vector3.LerpUnclamped(startPos, endPos, d);
            _scale = Mathf.LerpUnclamped(startScale, endScale, d);
            _buttonAnim.alpha = _scale;
        }, delegate(bool finished) {
            if (finished && !value) {
                gameObject.SetActive(false);
            }
            _anim = null;
        });
        this.Loop(delegate() {
            return anim.Update(Time.deltaTime);
        });
        _anim = anim;
        // Applies the new state to the transform immediately instead of waiting for the next
        // frame.
        Update();
    }

    private void Update() {
        _time += Time.deltaTime;
        // Since the sine lies in [-1, 1], r swings between 0.8 and 1.0 times _scale.
        var r = _scale * (0.9f + Mathf.Sin(_time * 3.47f) * 0.1f);
        var buttonRadius = _button.buttonRect.width * 0.5f * r;
        var d = buttonRadius * 0.2f;
        _buttonAnim.transform.position = _position + new Vector3(Mathf.Sin(_time * 2.77f) * d, Mathf.Sin(_time * 1.33f) * d, 0);
        _buttonAnim.transform.SetLocalScaleXYZ(r);
        var pos = _buttonAnim.transform.position;
        var dir = -pos;
        dir.z = 0;
        // The gap is the distance to the origin in the XY plane, minus the radius, minus 300. For
        // example, a balloon 500 away with radius 50 gets a 150-wide line starting at its edge.
        var dist = dir.magnitude - buttonRadius - 300f;
        if (dist > 0) {
            _line.gameObject.SetActive(true);
            dir.Normalize();
            _line.transform.position = pos + dir * buttonRadius;
            _line.transform.localEulerAngles = new Vector3(0, 0, MathExt.ToDeg(Mathf.Atan2(dir.y, dir.x)));
            _line.rectTransform.SetWidth(dist);
        } else {
            _line.gameObject.SetActive(false);
        }
    }
}
