/*
 * Stores typed settings as strings in persistent files, grouped by the concrete subclass's type
 * name and passed the storage encryption flag from config. Typed reads parse the stored string; on
 * a missing or unparsable value they write the default back and return it. The nested Value
 * classes cache one setting in memory, read it lazily on first access and persist it only when
 * Apply is called.
 */
using UnityEngine;
using UU;

public class MUStorageParam<T> where T : MUStorageParam<T>
{
	public static string groupName {
		get {
			var t = typeof(T);
			// For MUConfigParam this yields "MUConfigParam", so each subclass keeps its own group.
			return t.Name;
		}
	}

	#region 保存

	// 保存値
	public static void Write(string name, string value) {
		FileUtility.WritePersistentString(groupName, name, value, UU.AssetBundle.Config.EncryptStorage);
	}
	public static void Write(string name, int value) {
		Write(name, value.ToString());
	}
	public static void Write(string name, float value) {
		Write(name, value.ToString());
	}
	public static void Write(string name, bool value) {
		// Stored as "1" or "0" so that ReadIntBool can parse it with int.TryParse.
		Write(name, value ? "1" : "0");
	}
	public static void Write<VT>(string name, VT value) where VT : struct {
		FileUtility.WritePersistentString(groupName, name, value.ToString(), UU.AssetBundle.Config.EncryptStorage);
	}
	
	/// <summary>
	/// 保存値読み込み
	/// </summary>
	/// <returns>The string.</returns>
	public static bool Read(string name, out string value) {
		return FileUtility.ReadPersistentString(groupName, name, out value, UU.AssetBundle.Config.EncryptStorage);
	}
	/// <summary>
	/// 値を読み込む(float)
	/// </summary>
	/// <returns>The float.</returns>
	/// <param name="defaultValue">Default value.</param>
	public static float ReadFloat (string name, float defaultValue = 0.0f) {
		string valString;
		float val;
		if (Read (name, out valString) && float.TryParse (valString, out val)) {
			return val;
		}
		// Persisting the default means later reads find it on disk.
		Write (name, defaultValue.ToString());
		return defaultValue;
	}
	/// <summary>
	/// 値を読み込む(int)
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="defaultValue">Default value.</param>
	public static int ReadInt (string name, int defaultValue = 0) {
		string valString;
		int val;
		if (Read (name, out valString) && int.TryParse (valString, out val)) {
			return val;
		}
		Write (name, defaultValue.ToString());
		return defaultValue;
	}

	/// <summary>
	/// 値を読み込む(bool)
	/// </summary>
	/// <returns>The bool.</returns>
	/// <param name="defaultValue">Default value.</param>
	public static bool ReadIntBool (string name, bool defaultValue = false) {
		string valString;
		int val;
		if (Read (name, out valString) && int.TryParse (valString, out val)) {
			// Any nonzero integer counts as true; for example, "2" reads as true.
			return val != 0;
		}
		Write (name, defaultValue);
		return defaultValue;
	}

	public static void Delete(string name) {
		FileUtility.DeletePersistentFile(groupName, name, UU.AssetBundle.Config.EncryptStorage);
	}

	#endregion

	#region Value
	public abstract class ValueBase<VT> where VT : struct {
		protected string _name;
		protected VT _defaultValue;
		protected VT? _value;

		public ValueBase (string name, VT def = default(VT)) {
			_name = name;
			_value = null;
			_defaultValue = def;
		}

		protected abstract VT Read ();

		public VT value {
			get {
				// Read runs once, and its result, including a fallback default, is cached in
				// _value.
				return (_value ?? (_value = Read())).Value;
			}
			set {
				_value = value;
			}
		}

		public void Apply () {
			// If the value was never read or set, the default is written.
			VT v = _value ?? _defaultValue;
			// Bool goes to the "1"/"0" overload because the generic Write would store ToString
			// output like "True", which ReadIntBool cannot parse as an int.
			if (v is bool) {
				Write (_name, (bool)(object)v);
				return;
			}
			Write (_name, v);
		}
	}

	/// <summary>
	/// Each subclass only supplies the typed read, reusing the static readers with its own name and
	/// default.
	/// </summary>
	public class BoolValue : ValueBase<bool> {
		public BoolValue (string name, bool def = false) : base(name, def) { }
		protected override bool Read () {
			return ReadIntBool (_name, _defaultValue);
		}
	}
	public class IntValue : ValueBase<int> {
		public IntValue (string name, int def = 0) : base(name, def) { }
		protected override int Read () {
			return ReadInt (_name, _defaultValue);
		}
	}
	public class FloatValue : ValueBase<float> {
		public FloatValue (string name, float def = 0.0f) : base(name, def) { }
		protected override float Read () {
			return ReadFloat (_name, _defaultValue);
		}
	}
	#endregion
}

public class MUConfigParam : MUStorageParam<MUConfigParam>
{
	public const string InfoOnceADay = "InfoOnceADay";
	public const string InfoOnceADayReaded = "InfoOnceADayReaded";
}

public class MUTutorialParam : MUStorageParam<MUTutorialParam>
{
}

public class MUGameParam : MUStorageParam<MUGameParam>
{
	public const string CacheClear ="CacheClear";
}
