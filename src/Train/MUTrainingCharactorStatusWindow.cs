/*
 * Drives a training screen's character status panel, holding four ActorStatusUI rows that each
 * pair a stat value label with an experience gauge. SetInfo fills every row directly from an
 * actor's data, writes the name and favor labels, and starts a coroutine that swaps in a fresh
 * copy of the character's 2D model. The UpdateInfo methods instead feed training result data to
 * the gauges' animated fill, handing on callbacks for a status-up dialog and a story-unlock
 * dialog. The stat groups in that result data are optional, and rows whose group is null are left
 * untouched.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MUTrainingCharactorStatusWindow : MonoBehaviour
{
	[Serializable]
	public class ActorStatusUI
	{
		[SerializeField]
		private Text _statusValue;

		[SerializeField]
		private MUUIGauge _expGauge;

		/// <summary>
		/// Sets the bar range to 0..max and places the fill at current. The caption shows " MAX "
		/// when current equals max, otherwise the remaining gap; for example, max 100 and current
		/// 70 gives "あと 30".
		/// </summary>
		public void SetStatus(int value_, int max, int current)
		{
			_statusValue.text = value_.ToString();
			_expGauge.BarSettingUpdate(0, max, false, false);
			_expGauge.SetBarValue(current, false);
			if (max == current)
			{
				_expGauge.SetText(" MAX ");
			}
			else
			{
				_expGauge.SetText("あと " + (max - current));
			}
		}

		/// <summary>
		/// The delegate handed to SetBarValueTrainingScene updates the value label to afterparam
		/// and sets the same caption rule as SetStatus, then runs StoryUnlockDialog if one was
		/// given. The count argument is passed to the gauge unchanged.
		/// </summary>
		public void UpdateStatus(MUTrainingJWData.ExeResultStatus status, int count, Action StatusUpDialog = null, Action StoryUnlockDialog = null)
		{
			_expGauge.BarSettingUpdate(0, status.maxexp, false, false);
			_expGauge.SetBarValueTrainingScene(status.exp, count, StatusUpDialog, delegate
			{
				_statusValue.text = status.afterparam.ToString();
				if (status.maxexp == status.exp)
				{
					_expGauge.SetText(" MAX ");
				}
				else
				{
					_expGauge.SetText("あと " + (status.maxexp - status.exp));
				}
				if (StoryUnlockDialog != null)
				{
					StoryUnlockDialog();
				}
			});
		}
	}

	[SerializeField]
	private Text _charactorName;

	[SerializeField]
	private Text _favtext;

	[SerializeField]
	private ActorStatusUI _rhythm;

	[SerializeField]
	private ActorStatusUI _technique;

	[SerializeField]
	private ActorStatusUI _physical;

	[SerializeField]
	private ActorStatusUI _charisma;

	[SerializeField]
	private GameObject _charactor2dModel;

	private MUActorData actordata;

	private GameObject chara2DObj;

	/// <summary>
	/// Every present row gets count 0 and no status-up dialog, but each still receives
	/// StoryUnlockDialog, so that callback can be passed to up to four gauges.
	/// </summary>
	public void UpdateInfoBaranimationOnly(MUTrainingJWData.AllStatus status, Action StoryUnlockDialog = null)
	{
		if (status.rhythm != null)
		{
			_rhythm.UpdateStatus(status.rhythm.rhythm, 0, null, StoryUnlockDialog);
		}
		if (status.technique != null)
		{
			_technique.UpdateStatus(status.technique.technique, 0, null, StoryUnlockDialog);
		}
		if (status.physical != null)
		{
			_physical.UpdateStatus(status.physical.physical, 0, null, StoryUnlockDialog);
		}
		if (status.charisma != null)
		{
			_charisma.UpdateStatus(status.charisma.charisma, 0, null, StoryUnlockDialog);
		}
	}

	/// <summary>
	/// Each row gets count 1 when afterparam exceeds beforeparam and 0 otherwise. Every present row
	/// receives both dialog callbacks, so they can be handed to several gauges.
	/// </summary>
	public void UpdateInfoStatusUpSingle(MUTrainingJWData.AllStatus status, Action StatuUpDialog = null, Action StoryUnlockDialog = null)
	{
		if (status.rhythm != null)
		{
			if (status.rhythm.rhythm.beforeparam < status.rhythm.rhythm.afterparam)
			{
				_rhythm.UpdateStatus(status.rhythm.rhythm, 1, StatuUpDialog, StoryUnlockDialog);
			}
			else
			{
				_rhythm.UpdateStatus(status.rhythm.rhythm, 0, StatuUpDialog, StoryUnlockDialog);
			}
		}
		if (status.technique != null)
		{
			if (status.technique.technique.beforeparam < status.technique.technique.afterparam)
			{
				_technique.UpdateStatus(status.technique.technique, 1, StatuUpDialog, StoryUnlockDialog);
			}
			else
			{
				_technique.UpdateStatus(status.technique.technique, 0, StatuUpDialog, StoryUnlockDialog);
			}
		}
		if (status.physical != null)
		{
			if (status.physical.physical.beforeparam < status.physical.physical.afterparam)
			{
				_physical.UpdateStatus(status.physical.physical, 1, StatuUpDialog, StoryUnlockDialog);
			}
			else
			{
				_physical.UpdateStatus(status.physical.physical, 0, StatuUpDialog, StoryUnlockDialog);
			}
		}
		if (status.charisma != null)
		{
			if (status.charisma.charisma.beforeparam < status.charisma.charisma.afterparam)
			{
				_charisma.UpdateStatus(status.charisma.charisma, 1, StatuUpDialog, StoryUnlockDialog);
			}
			else
			{
				_charisma.UpdateStatus(status.charisma.charisma, 0, StatuUpDialog, StoryUnlockDialog);
			}
		}
	}

	public void UpdateInfoStatusUpMultiple(MUTrainingJWData.AllStatus status, int count, Action StatuUpDialog = null, Action StoryUnlockDialog = null)
	{
		// Counts down once for each row whose value rose, and only the row that brings it to
		// exactly zero receives the dialogs. With count 2 and increases in rhythm and physical,
		// rhythm leaves 1 and gets none, while physical reaches 0 and gets both. If count exceeds
		// the number of increases, no row gets them; if it is smaller, later rows go negative and
		// also get none.
		int remaining = count;
		if (status.rhythm != null)
		{
			if (status.rhythm.rhythm.beforeparam < status.rhythm.rhythm.afterparam)
			{
				remaining--;
				if (remaining != 0)
				{
					_rhythm.UpdateStatus(status.rhythm.rhythm, 1);
				}
				else
				{
					_rhythm.UpdateStatus(status.rhythm.rhythm, 1, StatuUpDialog, StoryUnlockDialog);
				}
			}
			else
			{
				_rhythm.UpdateStatus(status.rhythm.rhythm, 0);
			}
		}
		if (status.technique != null)
		{
			if (status.technique.technique.beforeparam < status.technique.technique.afterparam)
			{
				remaining--;
				if (remaining != 0)
				{
					_technique.UpdateStatus(status.technique.technique, 1);
				}
				else
				{
					_technique.UpdateStatus(status.technique.technique, 1, StatuUpDialog, StoryUnlockDialog);
				}
			}
			else
			{
				_technique.UpdateStatus(status.technique.technique, 0);
			}
		}
		if (status.physical != null)
		{
			if (status.physical.physical.beforeparam < status.physical.physical.afterparam)
			{
				remaining--;
				if (remaining != 0)
				{
					_physical.UpdateStatus(status.physical.physical, 1);
				}
				else
				{
					_physical.UpdateStatus(status.physical.physical, 1, StatuUpDialog, StoryUnlockDialog);
				}
			}
			else
			{
				_physical.UpdateStatus(status.physical.physical, 0);
			}
		}
		// Skipping charisma by returning early has the same effect as the null checks used for the
		// other rows.
		if (status.charisma == null)
		{
			return;
		}
		if (status.charisma.charisma.beforeparam < status.charisma.charisma.afterparam)
		{
			remaining--;
			if (remaining != 0)
			{
				_charisma.UpdateStatus(status.charisma.charisma, 1);
			}
			else
			{
				_charisma.UpdateStatus(status.charisma.charisma, 1, StatuUpDialog, StoryUnlockDialog);
			}
		}
		else
		{
			_charisma.UpdateStatus(status.charisma.charisma, 0);
		}
	}

	/// <summary>
	/// The exp fields serve as the gauge position and the nextexp fields as its maximum.
	/// </summary>
	public void SetInfo(MUActorData actor, GameObject asset)
	{
		string actorName = string.Empty;
		MUADCharacterID.characterID.TryGetValue((int)actor.actorId, out actorName);
		_rhythm.SetStatus(actor.rhythm, actor.rhythmnextexp, actor.rhythmexp);
		_technique.SetStatus(actor.technique, actor.techniquenextexp, actor.techniqueexp);
		_physical.SetStatus(actor.physical, actor.physicalnextexp, actor.physicalexp);
		_charisma.SetStatus(actor.charisma, actor.charismanextexp, actor.charismaexp);
		_charactorName.text = actorName;
		_favtext.text = "× " + actor.favor.ToString();
		StartCoroutine(CharactorSet(asset));
	}

	/// <summary>
	/// Waits one frame before touching the model. It then destroys the previously shown instance,
	/// which on the first call is null. The new copy is parented under _charactor2dModel and
	/// centred at its local origin.
	/// </summary>
	private IEnumerator CharactorSet(GameObject asset)
	{
		yield return null;
		UnityEngine.Object.Destroy(chara2DObj);
		chara2DObj = UnityEngine.Object.Instantiate(asset);
		chara2DObj.transform.SetParent(_charactor2dModel.transform);
		chara2DObj.transform.localPosition = Vector3.zero;
		yield return null;
	}
}
