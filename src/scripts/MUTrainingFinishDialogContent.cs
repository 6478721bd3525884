/*
 * Fills a training-result dialog. It first loads a banner texture whose path is built from the
 * selected training, and the per-request callback turns that texture into the banner sprite. When
 * the whole load group completes, it shows the actor name and reveals a row for each stat whose
 * exp gain is positive. For each revealed stat it copies that stat's post-training values from the
 * response into the actor, then stores the actor back into the user's data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UU;

public class MUTrainingFinishDialogContent : MUDialogContent 
{
	[SerializeField]
	Text _actorname;
	[SerializeField]
	StatusObject _rhythmobj;
	[SerializeField]
	StatusObject _techniqueobj;
	[SerializeField]
	StatusObject _physicalobj;
	[SerializeField]
	StatusObject _charismaobj;

	[SerializeField]
	UnityEngine.UI.Image _banar;

	/// <summary>
	/// One row per stat, wired in the inspector; SetInfo activates the row and writes a gain of 30
	/// as "+30Exp", so rows with no gain keep whatever state the prefab gives them.
	/// </summary>
	[Serializable]
	public class StatusObject
	{
		public	GameObject obj;
		public Text value;
		public void SetInfo(int value_)
		{
			obj.SetActive(true);
			value.text = "+" + value_.ToString() +"Exp";
		}
	}

	public	static	MUTrainingFinishDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUTrainingFinishDialogContent>("Dialog/MUTrainingFinishDialogContent");
	}

	/// <summary>
	/// The path is the prefix plus effecttype, then one suffix: by coach id when effecttype is
	/// "special", otherwise by effectfintype 1 to 3. Unmatched ids add nothing, so "special" with
	/// coach 11 gives "ui/ui_trainingbanar_special_sora".
	/// </summary>
	string GetImagename(MUTrainingJWData.TrainingDetailData d)
	{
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
		else
		{
			switch (d.effectfintype)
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
		}
		return name;
	}

	public void SetContent(MUTrainingJWData.TrainingExeResponceData data, MUTrainingJWData.TrainingDetailData selecttraining ,MUActorData actor)
	{
		// Text and actor updates sit in the group callback, so they run only after the banner
		// request has been handled.
		UUResources.RequestGroup.LoadGroup(new List<UUResources.IRequest>
		{
			new UUResources.Request<Texture2D>(GetImagename(selecttraining), result => 
			{
					_banar.sprite = result.asset.ToSprite();
			})
		}.ToArray(), result =>
		{
			_actorname.text = MUChara.Infos.GetName(actor.actorId);
			if (selecttraining.rhythmExp > 0)
			{
				_rhythmobj.SetInfo(selecttraining.rhythmExp);
				actor.SetRhythmExpInfo(data.allstatus.rhythm.rhythm.exp, data.allstatus.rhythm.rhythm.maxexp, data.allstatus.rhythm.rhythm.afterparam, data.allstatus.rhythm.rhythm.level);
			}
			if (selecttraining.techniqueExp > 0)
			{
				_techniqueobj.SetInfo(selecttraining.techniqueExp);
				actor.SetTechniqueExpInfo(data.allstatus.technique.technique.exp, data.allstatus.technique.technique.maxexp, data.allstatus.technique.technique.afterparam, data.allstatus.technique.technique.level);
			}
			if (selecttraining.physicalExp > 0)
			{
				_physicalobj.SetInfo(selecttraining.physicalExp);  
				actor.SetPhysicalExpInfo(data.allstatus.physical.physical.exp, data.allstatus.physical.physical.maxexp, data.allstatus.physical.physical.afterparam, data.allstatus.physical.physical.level);
			}
			if (selecttraining.charismaExp > 0)
			{
				_charismaobj.SetInfo(selecttraining.charismaExp);
				actor.SetCharismaExpInfo(data.allstatus.charisma.charisma.exp, data.allstatus.charisma.charisma.maxexp, data.allstatus.charisma.charisma.afterparam, data.allstatus.charisma.charisma.level);
			}

			// Runs even when no stat gained exp, writing the actor back under its own id.
			MUGameManager.instance.ownUserData.SetActorData(actor.actorId, actor);
		});
	}
}
