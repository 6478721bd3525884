/*
 * Tints the star with a random red and blue on a fixed green. Over 0.5 s with ease-out, it spins
 * one full turn from a random start angle while scaling X and Y from 0 up to a random size between
 * 2 and 3, driven by frame time.
 */
using UnityEngine;
using UnityEngine.UI;

public class MULoadingCoverStar : MonoBehaviour {
  [SerializeField]
  Image _star = null;

  public Image star {
  	get {
			return _star;
  	}
  }

  void Start() {
		_star.color = new Color(0.5f + Random.value * 0.4f, 0.2f, 0.4f + Random.value * 0.3f);

    var init = Random.value * 360f;
    var scale = 2f + Random.value * 1f;

  	var anim = UUAnimation.NewEaseOut(0.5f, 0f * Random.value, d => {
			transform.localRotation = Quaternion.AngleAxis(init + d * 360f, Vector3.forward);
      transform.SetLocalScaleXY(scale * d);
		});

		this.Loop(() => {
			return anim.Update(Time.deltaTime);
		});
  } 
}
