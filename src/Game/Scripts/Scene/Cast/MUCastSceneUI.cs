/*
 * Sets the cast screen's title sprite for the current mode and positions it from its width, and
 * forwards menu resource requests to the menu reference.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class MUCastSceneUI : MonoBehaviour
{
	[SerializeField]
	private Image _title;

	[SerializeField]
	private MUUIMenuRef _uiMenuRef;

	[Serializable]
	public class LabelInfo
	{
		public string labelName;

		public Sprite labelImage;
	}

	[SerializeField]
	private Sprite _titleSelectCastStory;

	[SerializeField]
	private Sprite _titleProfile;

	private readonly Vector3 OriginPos = new Vector3(-960, 470, 0);

	public void AddResourcesRequests(List<UUResources.IRequest> requests)
	{
		this._uiMenuRef.AddResourcesRequests(requests);
	}

	public void SetTitle(MUCastScene.SceneMode mode)
	{
		// A mode other than these two keeps the current sprite, but the title is still resized and
		// repositioned.
		switch (mode)
		{
			case MUCastScene.SceneMode.SelectCastStory:
				this._title.sprite = _titleSelectCastStory;
				break;
			case MUCastScene.SceneMode.Profile:
				this._title.sprite = _titleProfile;
				break;
		}

		this._title.SetNativeSize();

		// The position comes from the native width: x = -960 + 280 + half width, so a 400-wide
		// sprite gives x = -480, while y and z stay at the origin.
		var half = (this._title.rectTransform.sizeDelta.x / 2);
		this._title.transform.localPosition = new Vector3(this.OriginPos.x + (280 + half), this.OriginPos.y, this.OriginPos.z);
	}
}
