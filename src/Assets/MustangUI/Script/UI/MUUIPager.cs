/*
 * Builds a carousel of image pages. AddResourcesRequests creates one page per PageInfo and queues
 * a texture load for each. It wraps these loads in a single request group that the caller runs.
 * When the group finishes, SetPages sizes the pages, gives them to the carousel and syncs the
 * arrow buttons and page indicator. Awake hooks the carousel's move-finished event so the
 * indicator follows the current page.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MUUIPager : UUMonoBehaviour {

	[System.Serializable]
	public class PageInfo {
		[SerializeField]
		private string _imageName;
		public string imageName { get { return _imageName; } }

		[SerializeField]
		private string _info;
		public string info { get { return _info; } }

		public PageInfo( string imageName_, string info_= null) {
			_imageName = imageName_;
			_info = info_;
		}
	}

	[SerializeField]
	private UUUIAlphaAnimationCanvasGroup _animCanvasGroup;

	[SerializeField]
	private GameObject _prefabPage = null;

	[SerializeField]
	private UUUICarouselPager _pager = null;

	[SerializeField]
	private MUUIPageNavi _pagerNavi = null;

	[SerializeField]
	private MUUIButton _prevButton = null;

	[SerializeField]
	private MUUIButton _nextButton = null;

	public Vector2 pagerSize { get { return _pager.size; } }

	public int pageCount { get { return _pager.pageCount; } }

	private void Awake() {
		_pager.onFinishedMove.AddListener(OnFinishedMove);
	}

	public void AddResourcesRequests(List<PageInfo> pageInfos, List<UUResources.IRequest> requests)
	{
		// A null category makes each page's image name be used as the full path.
		AddResourcesRequests(pageInfos, null, requests);
	}

	public void AddResourcesRequests(List<PageInfo> pageInfos, string imageCategory, List<UUResources.IRequest> requests)
	{
		List<UUUIIPagerPage> pages = new List<UUUIIPagerPage>();
		List<UUResources.IRequest> childRequests = new List<UUResources.IRequest>();

		foreach (var pageInfo in pageInfos) {
			// A prefab without an MUUIPagerPage gets no page and no request, so pageInfos and the
			// pages can differ in count.
			var page = InstantiateAndGetComponent<MUUIPagerPage>(_prefabPage);
			if (page != null) {
				pages.Add(page);
				page.onClick += OnClickPage;
				page.info = pageInfo.info;

				// Example: category "tips" and image "p1" load "p1" from under "tips". A null or
				// empty category loads "p1" as given.
				var imageName = string.IsNullOrEmpty(imageCategory)? pageInfo.imageName: Path.Combine(imageCategory, pageInfo.imageName);
				childRequests.Add(new UUResources.Request<Texture>
					(imageName, result => { page.texture = result.asset; }));
			}
		}

		// If no page was created, nothing is queued and SetPages never runs for this call.
		if (childRequests.Count > 0) {
			// Pages are handed to the carousel only from the group's completion callback, so the
			// textures are requested before the pages appear.
			var group = new UUResources.RequestGroup(childRequests.ToArray(), result => {
				SetPages(pages);
			});
			requests.Add(group);
		}
	}

	protected virtual void OnClickPage(MUUIPagerPage page)
	{
		// A tap on any page moves the carousel forward by one page.
		_pager.Next();
	}

	public void SetPages(List<UUUIIPagerPage> pages)
	{
		var pagerSize = _pager.size;
		foreach (var page in pages) {
			page.size = pagerSize;
		}

		_pager.SetPages(pages);

		// With one page or none there is nothing to page through, so both arrows are hidden. Two
		// or more pages show them.
		if (pages.Count > 1) {
			if (_nextButton != null) { UUExt.SetActive(_nextButton, true); }
			if (_prevButton != null) { UUExt.SetActive(_prevButton, true); }
		} else {
			if (_nextButton != null) { UUExt.SetActive(_nextButton, false); }
			if (_prevButton != null) { UUExt.SetActive(_prevButton, false); }
		}

		if (_pagerNavi != null) {
			_pagerNavi.pageCount = pages.Count;
			_pagerNavi.pagePosition = _pager.pagePosition;
		}
	}

	private void OnFinishedMove()
	{
		if (_pagerNavi != null) {
			_pagerNavi.pagePosition = _pager.pagePosition;
		}
	}

	public void Show(float duration)
	{
		// Fading in is skipped until pages exist. Hide fades out regardless.
		if (pageCount > 0) {
			_animCanvasGroup.Fade(1, duration);
		}
	}

	public void Hide(float duration)
	{
		_animCanvasGroup.Fade(0, duration);
	}

}
