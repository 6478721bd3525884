/*
 * Builds and shows a dialog describing one training item. Show turns on the shared network
 * progress indicator, then loads a banner texture whose resource path GetImagename derives from
 * the item's detail data. When the load returns, it turns the indicator off, instantiates the
 * content prefab, fills its texts and image through SetContent, and passes it to a content dialog
 * with the caller's title, button labels and callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;
using System;

public class MUTrainingNoticeDialogContent : MUDialogContent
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

	public  static void Show(MUTrainingJWData.MUTrainingTrainingListItemViewInfo info, string title, string actorname, 
		string oktext = null, string canceltext = null, System.Action okAction = null, System.Action cancelAction = null, System.Action completion = null)
	{
		
		// The matching EndWWWProgress runs only inside the load callback, so the indicator stays
		// up until the banner request answers.
		MUGameManager.instance.BeginWWWProgress();

		new UUResources.Request<Texture2D>(GetImagename(info.detaildata), result =>
		{ 
			MUGameManager.instance.EndWWWProgress();
			MUTrainingNoticeDialogContent t_content = GetContent();
			t_content.SetContent(info, actorname, result.asset.ToSprite());	
			MUContentDialog.GetContentDialog(false, true, null).ShowWithButton(title, t_content, okAction, oktext, cancelAction, canceltext, completion);
		}).Load();
	}

	private static MUTrainingNoticeDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUTrainingNoticeDialogContent>("Dialog/MUTrainingNoticeDialogContent");
	}

	private string coachname(int charaid)
	{
		return "mizu";
	}

	private static string GetImagename(MUTrainingJWData.TrainingDetailData d)
	{
		// The path is this prefix plus effecttype plus an optional suffix. For "special" the
		// suffix depends on coachid, otherwise on effectfintype 1 to 3; values outside those cases
		// add nothing. For example, effecttype "x" with effectfintype 2 gives
		// "ui/ui_trainingbanar_x_normal".
		string name = "ui/ui_trainingbanar_";

		name += d.effecttype;

		if (d.effecttype == "special")
		{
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
		}
		else switch (d.effectfintype)
		{
			case 1:
				name += "_easy";
				break;
			case 2:
				name += "_normal";
				break;
			case 3:
				name += "_hard";
				break;
		}
		return name;
	}

	public void SetContent(MUTrainingJWData.MUTrainingTrainingListItemViewInfo info, string actorname,Sprite sprite)
	{
		// The group name comes from the item's list data and the course name and description from
		// its detail data, so both must be filled before the dialog is shown.
		_trainingimage.sprite = sprite;
		_trainingcategory.text = info.data.trainingGroupName;
		_trainingcourse.text = info.detaildata.trainingName;
		_actorname.text = actorname;
		_trainingnoteice.text = info.detaildata.trainingDescription;
	}
}
