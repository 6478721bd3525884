/*
 * Exposes write-only setters that push follow and follower strings straight into two serialized
 * Text labels on this canvas.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable CS0109
public class MUFriendTopMenu : MUBaseCanvas
{
	[SerializeField]
	private Text _followText;

	[SerializeField]
	private Text _followerText;

	public string followText
	{
		set
		{
			_followText.text = value;
		}
	}

	public string followerText
	{
		set
		{
			_followerText.text = value;
		}
	}
}
