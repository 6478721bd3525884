/*
 * Shows full-screen backgrounds and floating text balloons on two stacked UI Images. A new sprite
 * always goes into the sub image and fades in while the main image fades out; ChangeImage then
 * swaps sprite, colour and material so the main image holds what is on screen. The coroutine in co
 * and the static _isWork flag let a new fade cut off one still running. Balloons are spawned from
 * a prefab, faded in, held, faded out and destroyed; the caller waits on coCreateBalloon until
 * that ends or DestroyBalloon is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MUADBackGround : MonoBehaviour
{
	[SerializeField]
	private Image _main, _sub;

	[SerializeField]
	private GameObject _balloonContainer, _balloonPrefab;
	/// <summary>
	/// White at zero alpha, which hides an image without changing its tint.
	/// </summary>
	private readonly Color _alphaZero = new Color( 1f, 1f, 1f, 0f );

	private List<Sprite> _bgList = new List<Sprite>();

	public List<Sprite> bgList { get { return this._bgList; } set { this._bgList = value; } }

	IEnumerator co;
	/// <summary>
	/// Static, so the flag is shared by every instance of this component.
	/// </summary>
	static bool _isWork;

	/// <summary>
	/// Balloon status
	/// </summary>
	private enum BalloonStatus
	{
		None,
		Work,
		Destroy		// destroy a balloon
	}
	private BalloonStatus _balloonStatus;

	/// <summary>
	/// Destroy the Ballooon
	/// </summary>
	public void DestroyBalloon()
	{
		// A call with no balloon showing (status None) changes nothing.
		if ( _balloonStatus == BalloonStatus.Work )
		{
			this._balloonStatus = BalloonStatus.Destroy;
		}
	}

	void Start()
	{
		_isWork = false;	// 初期化
		this._main.gameObject.SetActive( false );
		this._main.color = _alphaZero;

		this._sub.gameObject.SetActive( false );
		this._sub.color = _alphaZero;
	}

	/// <summary>
	/// Co fade.
	/// Async Background settings
	/// </summary>
	/// <returns>The fade.</returns>
	/// <param name="targetName">Target name.</param>
	/// <param name="fadeSpeed">Fade speed.</param>
	/// <param name="mat">Mat.</param>
	public IEnumerator coFade( string targetName, float fadeSpeed, Material mat )
	{
		Sprite sp = null,
		       black = null;
		// If several sprites share a name, the last one in the list wins; a missing name leaves
		// the sprite null, and coWork then hides the image.
		foreach ( Sprite bg in this._bgList )
		{
			if ( targetName == bg.name )
			{
				sp = bg;
			}
			if ( "bg_0000" == bg.name )
			{
				black = bg;
			}
		}

		// 背景作業中だった場合は強制的に終了させる
		if ( _isWork )
		{
			// Cuts off the running fade: stops it, freezes the alpha tweens and swaps at once, so
			// the sub sprite becomes the main one before the new fade starts.
			this.StopCoroutine( co );
			foreach ( var tween in this._main.GetComponents<uTools.uTweenAlpha>() ) tween.enabled = false;
			foreach ( var tween in this._sub.GetComponents<uTools.uTweenAlpha>() ) tween.enabled = false;
			this.ChangeImage();
		}
		_isWork = true;

		// Fades to the "bg_0000" sprite first and only then to the target, each step taking
		// fadeSpeed seconds.
		this.co = coWork( black, fadeSpeed, mat );
		yield return StartCoroutine( co );
		this.co = null;

		this.co = coWork( sp, fadeSpeed, mat );
		yield return StartCoroutine( co );
		_isWork = false;
	}

	/// <summary>
	/// Co crossFade
	/// Background settings at the same time
	/// </summary>
	/// <param name="targetName">Target name.</param>
	/// <param name="fadeSpeed">Fade speed.</param>
	/// <param name="mat">Mat.</param>
	public IEnumerator coCrossFade( string targetName, float fadeSpeed, Material mat )
	{
		Sprite sp = null;
		foreach ( Sprite bg in this._bgList )
		{
			if ( targetName == bg.name )
			{
				sp = bg;
			}
		}

		// 背景作業中だった場合は強制的に終了させる
		if ( _isWork ) 
		{
			this.StopCoroutine( co );
			foreach ( var tween in this._main.GetComponents<uTools.uTweenAlpha>() ) tween.enabled = false;
			foreach ( var tween in this._sub.GetComponents<uTools.uTweenAlpha>() ) tween.enabled = false;
			this.ChangeImage();
		}
		_isWork = true;

		this.co = coWork( sp, fadeSpeed, mat );
		yield return StartCoroutine( co );
		_isWork = false;
	}

	private IEnumerator coWork( Sprite sp, float fadeSpeed, Material mat )
	{
		this._sub.sprite = sp;
		this._sub.material = mat;
		// A speed of exactly zero swaps at once with no tween or wait.
		if ( fadeSpeed == 0f )
		{
			this.ChangeImage();
			this._main.gameObject.SetActive( sp != null );
			yield break;
		}

		this._sub.gameObject.SetActive( sp != null );

		// メインをフェードアウトさせる
		if ( this._main.gameObject.activeSelf )
		{
			// Fades main from its current alpha to 0 over fadeSpeed seconds.
			uTools.uTweenAlpha.Begin( this._main.gameObject, fadeSpeed, 0f, _main.color.a, 0f );
		}
		else
		{
			this._main.color = this._alphaZero;
		}
		// サブをフェードインさせる
		if ( this._sub.gameObject.activeSelf )
		{
			uTools.uTweenAlpha.Begin( this._sub.gameObject, fadeSpeed, 0f, _sub.color.a, 1f );
		}
		else
		{
			this._sub.color = Color.white;
		}

		// Waits as long as the tweens run, then swaps so the faded-in sub becomes main and the sub
		// is hidden again.
		yield return new WaitForSeconds( fadeSpeed );
		this.ChangeImage();
		this._main.gameObject.SetActive( sp != null );
		this._sub.gameObject.SetActive( false );
	}

	private void SetMaterial()
	{
		Material tmp = this._sub.material;
		// The material set on the sub in coWork moves to the main image and the sub is left with
		// none.
		this._main.material = tmp;
		this._sub.material = null;
	}

	/// <summary>
	/// Change the sub to the main.
	/// </summary>
	private void ChangeImage()
	{
		// Net effect after the colour swap below: main ends white (fully shown) and sub ends
		// transparent.
		this._main.color = this._alphaZero;
		this._sub.color = Color.white;

		// Set sprite.
		Sprite main = this._main.sprite;
		Sprite sub = this._sub.sprite;
		this._main.sprite = sub;
		this._sub.sprite = main;

		// Set color.
		Color mCol = this._main.color;
		Color sCol = this._sub.color;
		this._main.color = sCol;
		this._sub.color = mCol;

		// Set material
		this.SetMaterial();
	}

	public float GetWidth()
	{
		// Width comes from the main image's sizeDelta, which equals its size only when its anchors
		// do not stretch.
		return this._main.gameObject.GetComponent<RectTransform>().sizeDelta.x;
	}

	/// <summary>
	/// Create a balloon.
	/// </summary>
	/// <param name="bd">Ballon data.</param>
	public IEnumerator coCreateBalloon( MUADCommand.BalloonData bd, bool isSkip )
	{
		// ** ballon **
		GameObject obj = Instantiate( this._balloonPrefab, new Vector3( bd.x, bd.y, 0f ), Quaternion.identity ) as GameObject;
		// With worldPositionStays false the balloon keeps (bd.x, bd.y) as its local position
		// inside the container.
		obj.transform.SetParent( _balloonContainer.transform, false );

		IEnumerator co = coBallonAction( bd, obj, isSkip );
		StartCoroutine( co );

		this._balloonStatus = BalloonStatus.Work;
		// Ends when coBallonAction destroys the balloon or DestroyBalloon sets the status to
		// Destroy.
		while ( obj != null && this._balloonStatus == BalloonStatus.Work ) { yield return null; }

		StopCoroutine( co );
		co = null;

		// 吹き出し廃棄
		Destroy( obj );
		obj = null;

		// 吹き出し解放
		this._balloonStatus = BalloonStatus.None; // 次をつくる
	}

	/// <summary>
	/// Co ball on action.
	/// </summary>
	/// <returns>The ball on action.</returns>
	/// <param name="bd">Bd.</param>
	private IEnumerator coBallonAction( MUADCommand.BalloonData bd, GameObject obj, bool isSkip )
	{
		Text t = obj.transform.FindChild( "Text" ).GetComponent<Text>();
		t.fontSize = (int)bd.size;
		t.text = bd.text;

		// Sizes the balloon and its text to the text's preferred size, so longer text gives a
		// larger balloon.
		float w = t.preferredWidth;
		float h = t.preferredHeight;

		Vector2 WH = new Vector2( w, h );
		obj.GetComponent<RectTransform>().sizeDelta = WH;
		t.GetComponent<RectTransform>().sizeDelta = WH;

		// Skip mode shows the balloon fully for one frame and destroys it, which ends the wait in
		// coCreateBalloon.
		if ( isSkip )
		{
			CanvasGroup cg2 = obj.GetComponent<CanvasGroup>();
			cg2.alpha = 1f;
			yield return null;

			Destroy( obj ); obj = null;
			yield break;
		}

		StartCoroutine( coUpdateBalloon( obj, bd.up ) );

		CanvasGroup cGroup = obj.GetComponent<CanvasGroup>();
		cGroup.alpha = 0f;

		float count = 0f;
		// Alpha equals the seconds elapsed, so the fade-in takes about one second whatever the
		// frame rate.
		while ( cGroup.alpha < 1f )
		{
			count += Time.deltaTime;
			cGroup.alpha = count;
			yield return null;
		}
		cGroup.alpha = 1f;
		// Holds at full opacity for bd.time seconds before fading out the same way.
		yield return new WaitForSeconds( bd.time );

		count = 0f;
		while ( cGroup.alpha > 0f )
		{
			count += Time.deltaTime;
			cGroup.alpha = 1f - count;
			yield return null;
		}
		cGroup.alpha = 0f;

		Destroy( obj ); obj = null;
	}

	/// <summary>
	/// Co update balloon.
	/// </summary>
	/// <returns>The update balloon.</returns>
	/// <param name="obj">Object.</param>
	/// <param name="moveup">up speed.</param>
	private IEnumerator coUpdateBalloon( GameObject obj, float moveup )
	{
		// Moves 0.2 × moveup units per frame, so the speed depends on frame rate; moveup 5 gives 1
		// unit a frame.
		Vector3 addVec = new Vector3( 0f, 0.2f * moveup, 0f );
		// Unity's null check turns true once the balloon is destroyed, which ends this loop.
		while ( obj != null )
		{
			obj.transform.localPosition += addVec;
			yield return null;
		}
	}
}
