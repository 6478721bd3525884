/*
 * Shows the player's own name, rank, points and held-item count. It owns the player icon sprite
 * that other canvases reuse through GetIconSprite.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class MUStoryEventSelfRankingWindow : MonoBehaviour
{
    [SerializeField]
    private Text _username;

    [SerializeField]
    private Text _userrank;

    [SerializeField]
    private Text _usergetpoint;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Text _itemValue;

    [SerializeField]
    private Image _devoteIcon;


    public Sprite GetIconSprite()
    {
        return _icon.sprite;
    }

    /// <summary>
    /// Skipped for an empty name. Otherwise the loaded texture becomes a sprite that covers the
    /// whole texture with a centred pivot.
    /// </summary>
    public void AddRequests(List<UUResources.IRequest> requests, string resourceName)
	{
		if (resourceName != string.Empty)
		{
			requests.Add(new UUResources.Request<Texture2D>("iconplain/" + resourceName,
				result =>
				{
					var texSize = new Vector2(result.asset.width, result.asset.height);
					var sp = Sprite.Create(result.asset, new Rect(Vector2.zero, texSize), Vector2.one / 2f);
					sp.name = result.asset.name;
					_icon.sprite = sp;
				}));
		}

    }

    public void SetInfo(MUSelectPerformanceJWData.EventStoryRankingData data, int val)
    {
        _username.text = MUGameManager.instance.ownUserData.name;
        // A rank or point of 0 is shown as "--". Points otherwise read like "x120".
        _userrank.text = data.myRank.rank == 0 ? "--" : data.myRank.rank.ToString();
        _usergetpoint.text = data.myRank.point == 0 ? "--" : "x" + data.myRank.point;
        _itemValue.text = val.ToString();
        // Copies the current icon, so the icon request must have finished for the devote icon to
        // match.
        _devoteIcon.sprite = _icon.sprite;
    }
}
