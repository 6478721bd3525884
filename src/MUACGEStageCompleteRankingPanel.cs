/*
 * Shows the event points earned by a stage and animates the point total toward reward thresholds.
 * SetData fills whichever text layout the panel has and returns whether the response holds event
 * ranking data. SetPoint writes the running total and the points left to the next reward.
 * StartPointUpAnimation counts up from the earlier total through each reward threshold to the
 * current total, and reports every reward through completion together with a continuation.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Weltavan.ActionPart;

public class MUACGEStageCompleteRankingPanel : MonoBehaviour
{
	[SerializeField]
	private RectTransform _eventPointsSet;
	[SerializeField]
	private Text _getEventPtAndSpecialPtText;
	[SerializeField]
	private Text _getEventPtText;
	[SerializeField]
	private RectTransform _specialBonusValueSet;
	[SerializeField]
	private Text _specialBonusTitleText;
	[SerializeField]
	private Text _specialBonusValueText;
	[SerializeField]
	private Text _getTotalEventPtText;
	[SerializeField]
	private Text _totalPtText;
	[SerializeField]
	private RectTransform _nextSet;
	[SerializeField]
	private Text _nextRewardPtText;
	[SerializeField]
	private Image _nextRewardIcon;
	[SerializeField]
	private Text _nextRewardText;
	[SerializeField]
	private Vector2 _nextRewardTextMaxSize;
	[SerializeField]
	private RectTransform _finishSet;
	[SerializeField]
	private RectTransform _totalRankingSet;
	[SerializeField]
	private Text _totalPtRankingText;
	[SerializeField]
	private MUAudioSE _audioSE;
	[SerializeField]
	private AudioClip _sePointUp;
	/// <summary>
	/// Null when the response has no event ranking. StartPointUpAnimation dereferences it, which is
	/// why the stage-complete sequence uses SetData's result to decide on the ranking step.
	/// </summary>
	private MUACPlayData.FinishResponse.EventRanking _eventRanking;

	public MUACGEStageCompleteRankingPanel()
	{
	}

	private bool isValidNext
	{
		get
		{
			// A next reward counts only if its threshold is positive and it has an icon sprite;
			// otherwise the "finished" set replaces the "next" set.
			return this._eventRanking.point.next > 0 && this._eventRanking.point.nextReward.sprite != null;
		}
	}

	public bool SetData(MUACPlayData data)
	{
		MUACPlayData.FinishResponse.EventRanking eventRanking = this._eventRanking = data.finishResponse.eventRanking;
		if (eventRanking != null)
		{
			int totalPoint = eventRanking.point.get + eventRanking.point.special;
			// A combined text field takes priority; otherwise the earned, bonus and total fields
			// are filled separately, each only if it exists.
			if (this._getEventPtAndSpecialPtText != null)
			{
				this._getEventPtAndSpecialPtText.text = string.Format("獲得イベントpt：<color=#FCAF04>{0:#,0}</color>pt\n特効ボーナス：<color=#FCAF04>{1:#,0}</color>pt", eventRanking.point.get, eventRanking.point.special);
			}
			else
			{
				if (this._getEventPtText != null)
				{
					this._getEventPtText.text = string.Format("獲得イベントpt：<color=#FCAF04>{0:#,0}</color>pt", eventRanking.point.get);
				}
				if (this._specialBonusValueSet != null)
				{
					// A coefficient above 1 is shown to one decimal place; otherwise the value set
					// is hidden and the title text is replaced.
					if (eventRanking.point.coefficient > 1f)
					{
						this._specialBonusValueText.text = string.Format("<color=#FCAF04>{0:F1}</color>", eventRanking.point.coefficient);
					}
					else
					{
						this._specialBonusValueSet.gameObject.SetActive(false);
						this._specialBonusTitleText.text = "特効ボーナス：なし";
					}
				}
				if (this._getTotalEventPtText != null)
				{
					this._getTotalEventPtText.text = string.Format("合計獲得イベントpt：<color=#FCAF04>{0:#,0}</color>pt", totalPoint);
				}
			}
			this.SetPoint(eventRanking.point.before);
			if (this.isValidNext)
			{
				this._nextRewardIcon.sprite = eventRanking.point.nextReward.sprite;
				this._nextRewardText.text = string.Format("{0}×{1}", eventRanking.point.nextReward.name, eventRanking.point.nextReward.num);
				this.UpdateNextRewardText();
			}
			else
			{
				UUExt.SetActive(this._nextSet, false);
				UUExt.SetActive(this._finishSet, true);
			}
			// A ranking of zero or less means no placement: the ranking set is hidden and the
			// points set moves to y 0.
			if (eventRanking.ranking <= 0)
			{
				UUExt.SetPositionY(this._eventPointsSet, 0f);
				UUExt.SetActive(this._totalRankingSet, false);
			}
			else
			{
				this._totalPtRankingText.text = string.Format("<size=64><color=#FCAF04>{0}</color></size><size=46>位</size>", eventRanking.ranking);
			}
			return true;
		}
		// With no event data, every text is blanked and the bonus set hidden, and false tells the
		// caller to skip the ranking step.
		if (this._getEventPtAndSpecialPtText != null)
		{
			this._getEventPtAndSpecialPtText.text = string.Empty;
		}
		if (this._getEventPtText != null)
		{
			this._getEventPtText.text = string.Empty;
		}
		if (this._specialBonusValueSet != null)
		{
			this._specialBonusValueSet.gameObject.SetActive(false);
		}
		if (this._getTotalEventPtText != null)
		{
			this._getTotalEventPtText.text = string.Empty;
		}
		this._totalPtText.text = string.Empty;
		this._nextRewardPtText.text = string.Empty;
		this._nextRewardIcon.sprite = null;
		this._nextRewardText.text = string.Empty;
		this._totalPtRankingText.text = string.Empty;
		return false;
	}

	private void UpdateNextRewardText()
	{
		UU.UUUIExt.CalcSetSize(this._nextRewardText, this._nextRewardTextMaxSize);
		return;
	}

	public void SetPoint(int point)
	{
		this._totalPtText.text = string.Format("累計イベントpt：<color=#FCAF04>{0:#,0}</color>pt", point);
		// For example, next at 5000 and point at 3200 gives 1800. The value stays 0 when there is
		// no valid next reward.
		int pointToNext = 0;
		if (this.isValidNext)
		{
			pointToNext = this._eventRanking.point.next - point;
		}
		this._nextRewardPtText.text = string.Format("次の報酬まであと <color=#FCAF04>{0:#,0}</color>pt", pointToNext);
		return;
	}

	public void StartPointUpAnimation(Action<int, MUGeneralItemData, Action> completion)
	{
		this.StartPointUpAnimation(0, this._eventRanking.point.before, completion);
		return;
	}

	private void StartPointUpAnimation(int pointUpCount, int point, Action<int, MUGeneralItemData, Action> completion)
	{
		int targetPoint;
		// The target is the next unreached reward threshold, or else the current total. For
		// example, with before 900, rewards at 1000 and 2000 and current 2500, it runs 900 to 1000
		// and reports reward 1, then 1000 to 2000 and reports reward 2, then 2000 to 2500 with a
		// null reward.
		MUACPlayData.FinishResponse.EventRanking.Reward reward = this._eventRanking.point.rewards.At(pointUpCount);
		if (reward == null || point >= reward.point)
		{
			targetPoint = this._eventRanking.point.current;
		}
		else
		{
			targetPoint = reward.point;
		}
		// Nothing to animate: completion runs at once with a null reward and no continuation.
		if (point >= targetPoint)
		{
			completion(targetPoint, null, null);
		}
		else
		{
			this._audioSE.clip = this._sePointUp;
			this._audioSE.volume = 0.75f;
			int pPt = point;
			// The sound replays each time the displayed integer rises, and its pitch climbs from 1
			// toward 2 as progress d goes from 0 to 1.
			UUExtEventDelegator.Loop(this, UUAnimation.NewEaseInOut(1f, (float d) =>
			{
				int currentPoint = Mathf.FloorToInt(Mathf.Lerp(point, targetPoint, d));
				this.SetPoint(currentPoint);
				if (currentPoint > pPt)
				{
					pPt = currentPoint;
					this._audioSE.pitch = 1f + d;
					this._audioSE.Play();
				}
				return;
			}, (bool finished) =>
			{
				// Waits one frame after the animation, then passes the reward with a continuation
				// that moves to the next reward index, or passes null when no reward remains.
				UUExtEventDelegator.DelayActionWithFrameCount(this, () =>
				{
					if (reward != null)
					{
						completion(targetPoint, reward, () =>
						{
							this.StartPointUpAnimation(pointUpCount + 1, targetPoint, completion);
							return;
						});
					}
					else
					{
						completion(targetPoint, reward, null);
					}
					return;
				}, 1);
				return;
			}), true);
		}
		return;
	}
}
