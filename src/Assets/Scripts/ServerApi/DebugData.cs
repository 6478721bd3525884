/*
 * Send data for two debug server requests: one adds an item by ID and count, the other adds a
 * costume by ID. In each, PropertyProcess passes every field to the property processor under the
 * JSON key of the same name.
 */
using UU;

namespace Weltavan.ServerApi.DebugData
{
	/// <summary>デバッグ用アイテム追加の送信データ。</summary>
	public class AddItemSendData : JWData
	{
		int _itemId;
		int _num;

		public int itemId { get { return _itemId; } set { _itemId = value; } }
		public int num { get { return _num; } set { _num = value; } }

		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
			proc.Property("itemId", ref _itemId);
			proc.Property("num", ref _num);
		}
	}

	/// <summary>デバッグ用コスチューム追加の送信データ。</summary>
	public class AddCostumeSendData : JWData
	{
		int _costumeId;

		public int costumeId { get { return _costumeId; } set { _costumeId = value; } }

		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
			proc.Property("costumeId", ref _costumeId);
		}
	}
}
