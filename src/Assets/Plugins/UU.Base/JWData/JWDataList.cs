/*
 * Holds JWData items read from a JSON array. The abstract reader keeps the items in a list.
 * ReadTree clears that list and passes each array element through the virtual AddItem, so the
 * id-keyed subclass, which overrides AddItem and ClearItems, keeps its id map in step and
 * collapses repeated ids while reading. JWDataList adds plain indexing and appending.
 * JWDataListDictionary adds id lookup, replacement by id, removal and clearing.
 */
using System.Collections;
using System.Collections.Generic;

namespace UU {
	/// <summary>
	/// JWData の集まりの読み取り口 (JSON では配列). JWDataList / JWDataListDictionary がこれを継ぐ.
	/// </summary>
	public abstract class JWDataCollectionReader<T> : JWData, IEnumerable<T> where T : JWData, new() {
		protected readonly List<T> _list = new List<T>();

		public int Count { get { return _list.Count; } }

		/// 範囲外なら null (結果画面は次が無くなるまで At で順に読む).
		public T At(int index) {
			return SafeAt(index);
		}

		/// 範囲外なら null.
		public T SafeAt(int index) {
			return index >= 0 && index < _list.Count ? _list[index] : null;
		}

		/// <summary>
		/// Linear scan in list order; with repeated ids the first match wins, and null comes back
		/// when nothing matches.
		/// </summary>
		public virtual T AtId(int id) {
			foreach (var x in _list) {
				if (x.id == id) {
					return x;
				}
			}
			return null;
		}

		protected virtual void AddItem(T data) {
			_list.Add(data);
		}

		protected virtual void ClearItems() {
			_list.Clear();
		}

		public IEnumerator<T> GetEnumerator() {
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return _list.GetEnumerator();
		}

		internal override bool ReadTree(object json, JWData parent) {
			// The collection is cleared before the type check, so non-array JSON leaves it empty
			// as well as returning false.
			ClearItems();
			var list = json as IList;
			if (list == null) {
				return false;
			}
			foreach (var x in list) {
				AddItem(Create<T>(x, null, parent));
			}
			return true;
		}

		internal override object ToTree(JWData parent) {
			return PropertyProcessor.WriteList(_list, parent);
		}
	}

	public class JWDataList<T> : JWDataCollectionReader<T> where T : JWData, new() {
		/// <summary>
		/// Unlike At, this indexer throws ArgumentOutOfRangeException outside 0..Count-1.
		/// </summary>
		public T this[int index] { get { return _list[index]; } }

		public void Add(T data) {
			AddItem(data);
		}
	}

	/// <summary>
	/// id で引ける JWData の集まり. 同じ id の Add は置き換える.
	/// </summary>
	public class JWDataListDictionary<T> : JWDataCollectionReader<T> where T : JWData, new() {
		readonly Dictionary<int, T> _dictionary = new Dictionary<int, T>();

		/// <summary>
		/// Dictionary lookup instead of the base class's scan; it finds the newest item stored for
		/// the id.
		/// </summary>
		public override T AtId(int id) {
			T data;
			return _dictionary.TryGetValue(id, out data) ? data : null;
		}

		public void Add(T data) {
			AddItem(data);
		}

		/// <summary>
		/// A known id is replaced in place and keeps its position: list [a(id 1), b(id 2)] plus
		/// c(id 1) becomes [c, b]. A new id is appended. Either way the map then points at the item
		/// just added.
		/// </summary>
		protected override void AddItem(T data) {
			T current;
			if (_dictionary.TryGetValue(data.id, out current)) {
				_list[_list.IndexOf(current)] = data;
			}
			else {
				_list.Add(data);
			}
			_dictionary[data.id] = data;
		}

		public void AddRange(IEnumerable<T> list) {
			foreach (var x in list) {
				Add(x);
			}
		}

		public bool Remove(T data) {
			if (!_list.Remove(data)) {
				return false;
			}
			_dictionary.Remove(data.id);
			return true;
		}

		public void Clear() {
			ClearItems();
		}

		protected override void ClearItems() {
			base.ClearItems();
			_dictionary.Clear();
		}
	}
}
