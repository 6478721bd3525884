/*
 * Shows the player's rank, experience bar, favor gains for the performer and the optional singer,
 * and enne totals after a stage. SetData captures the own-user data and the finish response.
 * StartRankUpAnimation then animates experience through each entry of userRank.up and calls
 * completion with a continuation per rank gained and with null at the end.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Weltavan.ActionPart;

public class MUACGEStageCompleteRankFriendPanel : MonoBehaviour
{
	[SerializeField]
	private Text _rankText;
	[SerializeField]
	private MUUIExpBar _expBar;
	[SerializeField]
	private Text _expText;
	[SerializeField]
	private Image _charaEmblem;
	[SerializeField]
	private Text _favorValueText;
	[SerializeField]
	private Text _favorAddText;
	[SerializeField]
	private Image _singerCharaEmblem;
	[SerializeField]
	private Text _singerFavorValueText;
	[SerializeField]
	private Text _singerFavorAddText;
	[SerializeField]
	private Text _enneValueText;
	[SerializeField]
	private Text _enneAddText;
	[SerializeField]
	private MUAudioSE _audioSE;
	[SerializeField]
	private AudioClip _seExpUp;
	[SerializeField]
	private AudioClip _seRankUp;
	/// <summary>
	/// The displayed rank: it starts at the stored user rank and goes up once per rank gained
	/// during the animation.
	/// </summary>
	private int _rank;
	private MUOwnUserData _ud;
	private MUACPlayData.FinishResponse _fd;

	public MUACGEStageCompleteRankFriendPanel()
	{
	}

	public int currentRank
	{
		get
		{
			return this._rank;
		}
	}

	public void SetData(MUACPlayData data)
	{
		this._ud = MUGameManager.instance.ownUserData;
		this._fd = data.finishResponse;
		this._rank = this._ud.rank;
		this._rankText.text = Convert.ToString(this._rank);
		this.SetExp(this._ud.exp, this._ud.nextExp, 0);
		this._charaEmblem.sprite = this._fd.performerEmblem;
		this._favorValueText.text = string.Format("×{0}", this._fd.favor.after);
		// The gain shown is favor.after minus favor.before.
		this._favorAddText.text = string.Format("(+{0})", this._fd.favor.after - this._fd.favor.before);
		if (this._fd.singerEmblem != null)
		{
			this._singerCharaEmblem.sprite = this._fd.singerEmblem;
			this._singerFavorValueText.text = string.Format("×{0}", this._fd.favor.singerAfter);
			this._singerFavorAddText.text = string.Format("(+{0})", this._fd.favor.singerAfter - this._fd.favor.singerBefore);
		}
		else
		{
			// Without a singer emblem, the singer fields show zero and a dash, and the emblem
			// sprite is left unchanged.
			this._singerFavorValueText.text = "×0";
			this._singerFavorAddText.text = "( - )";
		}
		// Shows the stored balance plus this stage's gain; for example, a reward of 100 and an
		// obtain of 50 with 1000 owned shows 1150, and the added amount shows as 150.
		int gainedEnne = this._fd.money.reward + this._fd.money.obtain;
		this._enneValueText.text = MUEnne.GetDisplayString(this._ud.enne + gainedEnne);
		this._enneAddText.text = string.Format("(+{0})", MUEnne.GetDisplayString(gainedEnne));
		return;
	}

	public void SetExp(int exp, int nextExp, int totalAddExp)
	{
		this._expBar.SetExp(exp, nextExp);
		// A total of zero or less clears the gain text instead of showing "(+0)".
		if (totalAddExp <= 0)
		{
			this._expText.text = null;
		}
		else
		{
			this._expText.text = string.Format("(+{0})", MUExp.GetDisplayString(totalAddExp));
		}
		return;
	}

	public void StartRankUpAnimation(Action<int, Action> completion)
	{
		this.StartRankUpAnimation(0, 0, this._ud.exp, completion);
		return;
	}

	private void StartRankUpAnimation(int rankUpCount, int totalAddExp, int exp, Action<int, Action> completion)
	{
		// Stops when there is no entry at rankUpCount or exp already meets its target. In that
		// case it sets the bar, refills tickets if the rank rose, and calls completion with null.
		// Otherwise it animates for one second up to rank.exp and, a frame later, either raises
		// the rank and hands over a continuation that restarts from 0 exp, or finishes. With 3
		// entries, the ranks go up after the first and second entries only, so the player gains 2.
		MUACPlayData.FinishResponse.UserRank.Up rank = this._fd.userRank.up.At(rankUpCount);
		if (rank == null || exp >= rank.exp)
		{
			this.SetExp(exp, (rank != null) ? rank.nextExp : 0, totalAddExp);
			if (this._rank > this._ud.rank)
			{
				this._ud.FullTicket();
			}
			completion(this._rank, null);
		}
		else
		{
			this._audioSE.PlayOneShot(this._seExpUp, 1f);
			UUExtEventDelegator.Loop(this, UUAnimation.NewEaseInOut(1f, delegate (float d)
			{
				// Interpolates the floored exp between the start and the target. The accumulated
				// gain is the earlier total plus this segment's progress.
				int currentExp = Mathf.FloorToInt(Mathf.Lerp(exp, rank.exp, d));
				this.SetExp(currentExp, rank.nextExp, totalAddExp + currentExp - exp);
				return;
			}, delegate (bool finished)
			{
				UUExtEventDelegator.DelayActionWithFrameCount(this, delegate ()
				{
					rankUpCount++;
					if (rankUpCount < this._fd.userRank.up.Count)
					{
						this._rank++;
						this._rankText.text = Convert.ToString(this._rank);
						this._audioSE.PlayOneShot(this._seRankUp, 1f);
						completion(this._rank, delegate ()
						{
							this.StartRankUpAnimation(rankUpCount, totalAddExp + rank.exp - exp, 0, completion);
							return;
						});
					}
					else
					{
						if (this._rank > this._ud.rank)
						{
							this._ud.FullTicket();
						}
						completion(this._rank, null);
					}
					return;
				}, 1);
				return;
			}), true);
		}
		return;
	}
}
