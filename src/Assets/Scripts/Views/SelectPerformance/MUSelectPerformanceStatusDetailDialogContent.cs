/*
 * Shows a performer's rhythm, technique, physical and charisma values row by row: base cast, set
 * costume, tops, bottoms, set bonus, element bonus and total. SetContent waits until the frame
 * texture has loaded, then reads the actor and its costumes from the owned user data. With one
 * costume it fills the set-costume row; otherwise it fills tops and bottoms from the first two.
 * Rows that do not apply show dashes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class MUSelectPerformanceStatusDetailDialogContent : MUDialogContent
{
	[SerializeField]
	private Image _frame = null;
	[SerializeField]
	private Param _cast = null;
	[SerializeField]
	private Param _setCos = null;
	[SerializeField]
	private Param _tops = null;
	[SerializeField]
	private Param _bottoms = null;
	[SerializeField]
	private Param _setBonus = null;
	[SerializeField]
	private Param _elementBonus = null;
	[SerializeField]
	private Param _sum = null;

	[System.Serializable]
	public class Param
	{
		[SerializeField]
		private Text _rhythm = null;
		[SerializeField]
		private Text _technique = null;
		[SerializeField]
		private Text _physical = null;
		[SerializeField]
		private Text _charisma = null;

		public string rhythm
		{
			set
			{
				_rhythm.text = value;
			}
		}

		public string technique
		{
			set
			{
				_technique.text = value;
			}
		}

		public string physical
		{
			set
			{
				_physical.text = value;
			}
		}

		public string charisma
		{
			set
			{
				_charisma.text = value;
			}
		}

		/// <summary>
		/// Dash placeholder for rows that do not apply to the current costume layout.
		/// </summary>
		public void SetNullValue()
		{
			this.rhythm = "-";
			this.technique = "-";
			this.physical = "-";
			this.charisma = "-";
		}
	}

	/// <summary>
	/// Instantiates the dialog prefab from the given resource path and returns its component of
	/// this type.
	/// </summary>
	public static MUSelectPerformanceStatusDetailDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUSelectPerformanceStatusDetailDialogContent>("Dialog/MUSelectPerformanceStatusDetailDialogContent");
	}

	public void SetContent( int performerId, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, MUStarAttr attr)
	{
		// All rows are filled only after the frame texture has loaded.
		CallResource (() => {

			MUActorData cast = MUGameManager.instance.ownUserData.GetActorData(performerId);
			SetCastValue(cast);

			List<MUCostumeData> costumeList = new List<MUCostumeData>();

			foreach (var c in cast.costumes) {
				// Ids of 0 are skipped; each other id is resolved through the owned costume list.
				if (c != 0) costumeList.Add( MUGameManager.instance.ownUserData.costumes.AtId(c));
			}

			// セットコスか通常コスかを判定して表示を行う
			if (costumeList.Count == 1) {
				// セットコスを設定する
				SetSetCosValue(costumeList [0]);
				// A single costume is treated as a set costume, so the separate tops and bottoms
				// rows are blanked.
				_tops.SetNullValue();
				_bottoms.SetNullValue();
			} else {
				// セットしていないコスの情報を入れる
				SetTopsValue(costumeList[0]);
				// This branch reads two entries, so the actor must have exactly one or at least
				// two non-zero costume ids. With more than two, only the first two are shown.
				SetBottomsValue(costumeList[1]);
				_setCos.SetNullValue();
			}

			// コスチュームセットボーナスを出力する
			MUCostumeSettingJWData.CostumeSettingSeriesListInfo superSeriesInfo = null;

			// ペアで指定している、かつ指定しているコスのセットIDが一致しているなら処理
			// それ以外の時はnullを渡す
			if (costumeList.Count == 2 && costumeList [0].seriesid == costumeList [1].seriesid) {
				// The series info stays null unless exactly two costumes share a series id. If
				// several results match, the last one is used.
				foreach (var r in seriesList.result) {
					if (r.costumeseriesid == costumeList [0].seriesid) {
						superSeriesInfo = r;
					}
				}
			}

			SetSetBonus(cast, superSeriesInfo);

			// 属性ボーナス
			SetElementBonus(cast, superSeriesInfo, attr);

			// トータル
			SetSum(cast, superSeriesInfo, attr );
		});
	}

	private void CallResource(System.Action completion)
	{
		UUResources.RequestGroup.LoadGroup (new List<UUResources.IRequest> () {
			new UUResources.Request<Texture2D>("ui/ui_status_detail_frame", (result) => {

				// The frame sprite covers the whole texture and has a centred pivot.
				var spSize = new Vector2(result.asset.width, result.asset.height);
				var spImage = Sprite.Create(result.asset, new Rect(Vector2.zero, spSize), Vector2.one / 2);
				spImage.name = result.asset.name;
				_frame.sprite = spImage;
			})
		}.ToArray(), (result) => {
			// Runs once the load group finishes, whatever its result.
			completion();
		});
	}

	// キャストURに表示するステータスを設定
	private void SetCastValue( MUActorData data)
	{
		_cast.rhythm = data.rhythm.ToString();
		_cast.technique = data.technique.ToString();
		_cast.physical = data.physical.ToString();
		_cast.charisma = data.charisma.ToString();
	}
	// セットコスUに表示するステータスを設定
	private void SetSetCosValue( MUCostumeData data)
	{
		_setCos.rhythm = data.rhythm.ToString();
		_setCos.technique = data.technique.ToString();
		_setCos.physical = data.physical.ToString();
		_setCos.charisma = data.charisma.ToString();
	}

	// TOP URに表示するステータスを設定
	private void SetTopsValue( MUCostumeData data)
	{
		_tops.rhythm = data.rhythm.ToString();
		_tops.technique = data.technique.ToString();
		_tops.physical = data.physical.ToString();
		_tops.charisma = data.charisma.ToString();
	}

	// BottoｍURに表示するステータスを設定
	private void SetBottomsValue( MUCostumeData data)
	{
		_bottoms.rhythm = data.rhythm.ToString();
		_bottoms.technique = data.technique.ToString();
		_bottoms.physical = data.physical.ToString();
		_bottoms.charisma = data.charisma.ToString();
	}

	// セットボーナスUに表示するステータスを設定
	private void SetSetBonus( MUActorData cast, MUCostumeSettingJWData.CostumeSettingSeriesListInfo seriesInfo)
	{
		MUOutputStatus.Status status = new MUOutputStatus.Status();
		// The instance created above serves only to call GetSetBonusStatus; the displayed values
		// come from the returned status.
		status = status.GetSetBonusStatus(cast.costumes, seriesInfo);

		// Setボーナスをパネルに出力する
		_setBonus.rhythm = status.rhythm.ToString();
		_setBonus.technique = status.technique.ToString();
		_setBonus.physical = status.physical.ToString();
		_setBonus.charisma = status.charisma.ToString();
	}

	// 属性ボーナスUに表示するステータスを設定
	private void SetElementBonus( MUActorData cast, MUCostumeSettingJWData.CostumeSettingSeriesListInfo seriesInfo, MUStarAttr attr)
	{
		MUOutputStatus.Status status = new MUOutputStatus.Status();
		status = status.GetCostumeStatusOnly(cast.costumes, seriesInfo, attr );
// The element bonus is the costume status with the attribute minus the same status with
// MUStarAttr.None. For example, rhythm 120 with the attribute and 100 without shows 20.
var orijinal = new MUOutputStatus.Status();
		orijinal = orijinal.GetCostumeStatusOnly(cast.costumes, seriesInfo, MUStarAttr.None );
		// 属性ボーナスをパネルに出力する
		_elementBonus.rhythm = (status.rhythm - orijinal.rhythm).ToString();
		_elementBonus.technique = (status.technique - orijinal.technique) .ToString();
		_elementBonus.physical = (status.physical - orijinal.physical).ToString();
		_elementBonus.charisma = (status.charisma - orijinal.charisma).ToString();
	}

	// TOTALに表示するステータスを設定
	private void SetSum(MUActorData cast, MUCostumeSettingJWData.CostumeSettingSeriesListInfo seriesInfo, MUStarAttr attr )
	{
		// The total is built by the Status constructor from the actor, costumes, series info and
		// attribute, with null as the last argument.
		MUOutputStatus.Status status = new MUOutputStatus.Status( cast, cast.costumes, seriesInfo, attr, null);

		// トータルステータスをパネルに出力する
		_sum.rhythm = status.rhythm.ToString();
		_sum.technique = status.technique.ToString();
		_sum.physical = status.physical.ToString();
		_sum.charisma = status.charisma.ToString();
	}
}
