/*
 * Places child pages in a horizontal ring, each one this RectTransform's width apart. Next feeds
 * an eased offset from 0 to 1 straight into Layout. When the move completes, it advances
 * _pagePosition, lays the pages out again at offset 0, and raises onFinishedMove.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// ページを横に並べて Next() で一枚ずつ送る. 最後のページの次は最初のページ.
[RequireComponent(typeof(RectTransform))]
public class UUUICarouselPager : UUMonoBehaviour {
	private const float MoveDuration = 0.3f;

	[SerializeField]
	private UnityEvent				_onFinishedMove = new UnityEvent();

	private List<UUUIIPagerPage>	_pages = new List<UUUIIPagerPage>();
	private int						_pagePosition;
	private UUUpdate				_move;

	// 一枚送り終わったとき.
	public UnityEvent onFinishedMove { get { return _onFinishedMove; } }

	public Vector2 size { get { return ((RectTransform)transform).rect.size; } }

	public int pageCount { get { return _pages.Count; } }

	public int pagePosition { get { return _pagePosition; } }

	public void SetPages(List<UUUIIPagerPage> pages) {
		// Stopping invokes the move's callback with false, which clears _move without advancing
		// the position.
		UUUpdate.Stop(ref _move);
		_pages = new List<UUUIIPagerPage>(pages);
		foreach (var page in _pages) {
			page.transform.SetParent(transform, false);
		}
		_pagePosition = 0;
		Layout(0);
	}

	public void Next() {
		// Ignored with one page or none, and while a move runs; _move is cleared only in its
		// callback.
		if (_pages.Count <= 1 || _move != null) {
			return;
		}
		_move = UUAnimation.NewEaseInOut(MoveDuration, Layout, delegate(bool finished) {
			_move = null;
			if (finished) {
				_pagePosition = (_pagePosition + 1) % _pages.Count;
				Layout(0);
				_onFinishedMove.Invoke();
			}
		});
		this.Loop(_move);
	}

	// 今のページを 0 として offset (ページ数) だけ左へ送った位置に並べる.
	private void Layout(float offset) {
		int count = _pages.Count;
		float width = size.x;
		for (int i = 0; i < count; i ++) {
			int r = (i - _pagePosition + count) % count;
			// With 4 pages at position 1, page 0 gets r = 3 and moves to -1 on the left. With two
			// pages the other page stays at r = 1, on the right.
			if (r == count - 1 && count > 2) {
				r = -1;	// 前のページは左に置く.
			}
			_pages[i].transform.localPosition = new Vector3((r - offset) * width, 0, 0);
		}
	}
}
