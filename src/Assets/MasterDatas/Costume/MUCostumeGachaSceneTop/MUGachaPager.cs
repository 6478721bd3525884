/*
 * Builds one page dot per gacha window from a template and tracks which one is current. Init
 * destroys the old dots, builds new ones and lights the starting one; Move turns the current dot
 * off, steps by delta and lights the new one.
 */
using System.Collections.Generic;
using UnityEngine;

// ガチャ窓のページ表示. 窓の数だけ点を並べ, 今の窓の点を点ける
public class MUGachaPager : MonoBehaviour {

	[SerializeField]
	MUGachaPagerContent _contentTemplate;

	List<MUGachaPagerContent> _contents = new List<MUGachaPagerContent>();
	int _current;

	public void Init(int count, int order)
	{
		foreach(var c in this._contents) {
			Destroy(c.gameObject);
		}
		this._contents.Clear();
		for(int i = 0; i < count; i++) {
			var content = Instantiate(this._contentTemplate, this._contentTemplate.transform.parent, false);
			content.name = "Page" + i;
			content.InitButton(i);
			this._contents.Add(content);
		}
		this._current = order;
		this._contents[this._current].ChangeImage();
	}

	public void Move(int delta)
	{
		this._contents[this._current].ForceChangeActive(false);
		// Clamped to the ends, so from page 0 a delta of -1 stays on 0 and lights the same dot
		// again.
		this._current = Mathf.Clamp(this._current + delta, 0, this._contents.Count - 1);
		this._contents[this._current].ChangeImage();
	}
}
