/*
 * Fills a notice dialog for a training. It loads that training's banner into the image and, after
 * the load group completes, writes the group name, course name, actor name and description.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;

public class MUTrainingSpecialTrainingNoticeDC : MUDialogContent 
{
	[SerializeField]
	Text _trainingcategory;
	[SerializeField]
	Text _trainingcourse;
	[SerializeField]
	Text _actorname;
	[SerializeField]
	Text _trainingnoteice;
	[SerializeField]
	Image _trainingimage;

	[SerializeField]
	Text _currentcount;
	[SerializeField]
	Text _maxcounttext;
	[SerializeField]
	MUUIGauge _gauge;

	public	static	MUTrainingSpecialTrainingNoticeDC GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUTrainingSpecialTrainingNoticeDC>("Dialog/MUTrainingSpecialTrainingNoticeDC");
	}

	/// <summary>
	/// Unlike the finish dialog, the coach suffix is added whatever the effecttype is, so coach 14
	/// always appends "_mizu".
	/// </summary>
	string GetImagename(MUTrainingJWData.TrainingDetailData d)
	{
		string name = "ui/ui_trainingbanar_";

		name += d.effecttype;

		switch (d.coachid)
		{
			case 15:
				name += "_hibiki";
				break;
			case 11:
				name += "_sora";
				break;
			case 14:
				name += "_mizu";
				break;
		}
		return name;
	}

	public void SetContent(MUTrainingJWData.MUTrainingTrainingListItemViewInfo info, string actorname)
	{
		// The text fields are filled in the completion callback, after the banner request has been
		// handled.
		UUResources.RequestGroup.LoadGroup(new System.Collections.Generic.List<UUResources.IRequest>
		{
			new UUResources.Request<Texture2D>(GetImagename(info.detaildata), result => 
			{
				_trainingimage.sprite = result.asset.ToSprite();
			})
		}.ToArray(), result =>
		{
			_trainingcategory.text = info.data.trainingGroupName;
			_trainingcourse.text = info.detaildata.trainingName;
			_actorname.text = actorname;
			_trainingnoteice.text = info.detaildata.trainingDescription;

		});
	}
}
