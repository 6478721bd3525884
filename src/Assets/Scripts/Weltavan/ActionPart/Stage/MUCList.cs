/// <summary>
/// 要素 (Item) を入れ替えて使う双方向リスト. Item は一度に 1 つのリストにだけ入る.
/// </summary>
public class MUCList<T> {
	public class Item {
		public T value;
		/// <summary>
		/// Set only by Add and Remove: the list holding the item, or null.
		/// </summary>
		public MUCList<T> list { get; internal set; }
		internal Item prev;
		internal Item next;

		public Item(T value_) {
			value = value_;
		}
	}

	Item _first;
	Item _last;
	int _count;

	public int Count { get { return _count; } }
	public Item first { get { return _first; } }

	public void Add(Item item) {
		// An item already in a list, this one included, is taken out first, so it can never sit in
		// two lists or twice in one.
		if (item.list != null) {
			item.list.Remove(item);
		}
		item.list = this;
		item.prev = _last;
		item.next = null;
		if (_last != null) {
			_last.next = item;
		} else {
			_first = item;
		}
		_last = item;
		++_count;
	}

	public bool Remove(Item item) {
		// Returns false, changing nothing, for null or for an item held by another list or by
		// none.
		if (item == null || item.list != this) {
			return false;
		}
		if (item.prev != null) {
			item.prev.next = item.next;
		} else {
			_first = item.next;
		}
		if (item.next != null) {
			item.next.prev = item.prev;
		} else {
			_last = item.prev;
		}
		item.list = null;
		// Links are cleared so a removed item keeps no references into the list.
		item.prev = item.next = null;
		--_count;
		return true;
	}

	public Item PopFirst() {
		Item item = _first;
		// On an empty list, Remove gets null and does nothing, so null is returned.
		Remove(item);
		return item;
	}
}
