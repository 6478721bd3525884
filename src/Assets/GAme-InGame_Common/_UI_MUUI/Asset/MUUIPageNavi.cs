/*
 * Builds a row of page indicator images under this object and moves a marker image onto the
 * indicator for the current page. Setting pageCount first destroys any earlier indicators and
 * marker. It then creates one Image per page, laid out as a centred horizontal row, and creates
 * the marker. Setting pagePosition stores the index and moves the marker. The marker follows by
 * copying an indicator's world position, so it only appears once pageCount has built the images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUUIPageNavi : MonoBehaviour {
	[SerializeField]	private	Sprite					_imageBase;
	[SerializeField]	private	Sprite					_imageCurrent;
	[SerializeField]	private	float					_space;
						private	int						_pagePosition;
						private	Image					_pagePositionImage;
						private	List< Image >			_pages;

	public int	pagePosition {
		get { return _pagePosition;	}
		set {
			_pagePosition = value;
			UpdatePagePosition();
		}
	}

	public int	pageCount {
		get { return _pages.Count; }
		set {
			Clear();
			// A count of zero or less leaves no images and _pages null after Clear.
			if (value > 0) {
				_pages = new List< Image >();
				int cnt = value;
				Vector2 sizeDelta = _imageBase.textureRect.size;
				float w = sizeDelta.x;
				// Example with 3 pages, sprite width 20 and _space 5: wMax = 60 + 10 = 70 and x
				// starts at 0.5 * (20 - 70) = -25, so the local x values are -25, 0 and 25,
				// symmetric about the parent origin.
				float wMax = cnt * w + (cnt - 1) * _space;
				float x = 0.5f * (w - wMax);
				GameObject obj;
				Image image;
				for (int i = 0; i < cnt; i ++) {
					obj = new GameObject("_" + i.ToString());
					image = obj.AddComponent< Image >();
					image.sprite								= _imageBase;
					image.rectTransform.sizeDelta				= sizeDelta;
					obj.transform.SetParent(this.transform);
					obj.transform.localPosition					= new Vector3(x, 0, 0);
					_pages.Add(image);
					x += w + _space;
				}
				obj = new GameObject("_c");
				image = obj.AddComponent< Image >();
				_pagePositionImage							= image;
				image.sprite								= _imageCurrent;
				image.rectTransform.sizeDelta				= _imageCurrent.textureRect.size;
				obj.transform.SetParent(this.transform);
				// The marker is created without a local position, so this call is what places it
				// on the current page.
				UpdatePagePosition();
			}
		}
	}

	private void UpdatePagePosition() {
		// Before pageCount has been set the marker is null, so a pagePosition set early is only
		// stored and is applied when the images are built.
		if (_pagePositionImage != null) {
			Image image = _pages.SafeGet(_pagePosition);
			// When SafeGet yields null for the index, the marker stays where it was.
			if (image != null) {
				_pagePositionImage.transform.position		= image.transform.position;
			}
		}
	}

	public void Clear() {
		if (_pagePositionImage != null) {
			Destroy(_pagePositionImage.gameObject);
			_pagePositionImage = null;
		}
		if (_pages != null) {
			foreach(Image image in _pages) {
				Destroy(image.gameObject);
			}
			_pages = null;
		}
	}
}
