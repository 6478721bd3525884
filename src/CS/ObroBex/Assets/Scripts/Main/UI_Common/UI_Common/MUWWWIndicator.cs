/*
 * Shows a spinning loading indicator with a fading background and particles. StartIndicator
 * cancels any running updates and enables the objects. It then waits the given delay before
 * starting the particles and fading in over 0.5 seconds, while a separate update rotates the
 * indicator at 180 degrees per second. EndIndicator stops the particles and fades out from the
 * current alpha. A one-second wait then disables the particles and stops the rotation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UU;

public class MUWWWIndicator : MonoBehaviour {
	[SerializeField]
	Image _background;
	[SerializeField]
	ParticleSystem _particle;
	[SerializeField]
	Image _indicator;

	UUUpdate _fadeUpdate;
	UUUpdate _rotateUpdate;

	public void StartIndicator(float delay) {
		UUUpdate.Stop(_fadeUpdate);
		UUUpdate.Stop(_rotateUpdate);

		_indicator.gameObject.SetActive(true);
		_background.gameObject.SetActive(true);
		_particle.gameObject.SetActive(true);

		// フェードイン
		_fadeUpdate = UUUpdateQueues.New(new List<UUUpdate> {
			UUUpdateWait.New(delay, (bool finished) => {
				if(finished) {
					_particle.Play();
				}
			}),
			UUAnimation.NewLinear(0.5f, (float d) => {
				_indicator.SetAlpha(d * 0.5f);
				_background.SetAlpha(d * 0.125f);
			}),
		});
		// 回転開始
		_rotateUpdate = UUUpdateAction.New((float dt) => {
			_indicator.transform.AddLocalEulerAngleZ(-dt * 180.0f);
			return true;
		});
		// 開始
		this.Loop(_fadeUpdate);
		this.Loop(_rotateUpdate);
	}
	
	public void EndIndicator() {
		UUUpdate.Stop(_fadeUpdate);

		// とまれ
		_particle.Stop();

		var color = _indicator.color;
		// Indicator alpha is half the fade fraction, so doubling it recovers that fraction; an
		// alpha of 0.25 gives begin 0.5, and the fade-out starts from there rather than from full.
		var begin = color.a * 2.0f;
		
		// フェードアウト
		_fadeUpdate = UUUpdates.New(new List<UUUpdate> {
			UUAnimation.NewLinear(0.5f, (float d) => {
				_indicator.SetAlpha(Mathf.Lerp(begin, 0.0f, d) * 0.5f);
				_background.SetAlpha(Mathf.Lerp(begin, 0.0f, d) * 0.125f);
			}, (bool finished) => {
				if(finished) {
					_indicator.gameObject.SetActive(false);
					_background.gameObject.SetActive(false);
					_fadeUpdate = null;
				}
			}),
			UUUpdateWait.New(1.0f, (bool finished) => {
				if(finished) {
					_particle.gameObject.SetActive(false);
					UUUpdate.Stop(ref _rotateUpdate);
				}
			}),
		});
		// 開始
		this.Loop(_fadeUpdate);
	}
}
