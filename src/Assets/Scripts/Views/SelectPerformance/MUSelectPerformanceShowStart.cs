/*
 * Fills the pre-start detail window: the title and difficulty label come from the selected music
 * unit, and the performer and singer names come from ids held by the actor canvas, looked up in
 * the character id table.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUSelectPerformanceShowStart : MUBaseCanvas
{
	[SerializeField]
	private ShowStartDetailWindow _detailWindow = null;

	public void SetWindowInfo(MUSelectPerformanceActor actorCanvas, MUSelectPerformanceMusicUnit info)
	{
		_detailWindow.musicName = info.repertoire.music.title;
		_detailWindow.difficlty = info.currentStage.difficulty;

		var performer = string.Empty;
		var singer = string.Empty;
		// A name is written to the window whether or not its lookup succeeds.
		MUADCharacterID.characterID.TryGetValue (actorCanvas.GetPerformerId(), out performer);
		MUADCharacterID.characterID.TryGetValue (actorCanvas.GetSingerId(), out singer);

		_detailWindow.performer = performer;
		_detailWindow.singer = singer;
	}

	[System.Serializable]
	public class ShowStartDetailWindow
	{
		[SerializeField]
		private Text _musicName = null;

		[SerializeField]
		private Text _difficlty = null;

		[SerializeField]
		private Text _singer = null;

		[SerializeField]
		private Text _performer = null;

		public string musicName {
			get {
				return _musicName.text;
			}
			set {
				_musicName.text = value;
			}
		}

		public MUStageDifficulty.Type difficlty {
			set {
				// Write-only; the label is the rich text registered for the difficulty in
				// MUStageDifficulty.Infos.
				_difficlty.text = MUStageDifficulty.Infos[value].richText;
			}
		}

		public string singer {
			get {
				return _singer.text;
			}
			set {
				_singer.text = value;
			}
		}

		public string performer {
			get {
				return _performer.text;
			}
			set {
				_performer.text = value;
			}
		}
	}
}
