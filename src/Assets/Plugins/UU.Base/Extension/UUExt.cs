/*
 * Extension methods for building and walking GameObject hierarchies, setting single components of
 * positions, scales, angles and sizes, and changing alpha. They also read collections and parse
 * strings with fallback values instead of exceptions, and map points between cameras. Most setters
 * read the whole vector, change one component and write it back, because Transform properties
 * return struct copies. Component and GameObject overloads forward to each other, so each behavior
 * lives in one place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// Unity の型や標準のコレクションへの拡張.
public static class UUExt {
	#region GameObject / Component
	public static void SetActive(this Component self, bool value) {
		self.gameObject.SetActive(value);
	}

	// 名前の子を探す.
	public static Transform FindChild(this Component self, string name) {
		return self.transform.Find(name);
	}

	/// <summary>
	/// Recurses depth-first, so every descendant at any depth gets the layer, not just direct
	/// children.
	/// </summary>
	public static void SetLayerToAll(this GameObject self, int layer) {
		self.layer = layer;
		foreach (Transform child in self.transform) {
			SetLayerToAll(child.gameObject, layer);
		}
	}

	public static void SetLayerToAll(this Component self, int layer) {
		SetLayerToAll(self.gameObject, layer);
	}

	// 名前を付けた空の子を作る.
	public static GameObject AddChildWithName(this Component self, string name) {
		GameObject obj = new GameObject(name);
		obj.layer = self.gameObject.layer;
		// With worldPositionStays false the child keeps its default local position, rotation and
		// scale under the parent instead of being adjusted to keep a world pose.
		obj.transform.SetParent(self.transform, false);
		return obj;
	}

	// prefab を生成して子にする.
	public static GameObject AddChild(this Component self, GameObject prefab) {
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
		// Passing false keeps the prefab's own local transform values relative to the new parent.
		obj.transform.SetParent(self.transform, false);
		return obj;
	}

	public static GameObject AddChild(this GameObject self, GameObject prefab) {
		return AddChild(self.transform, prefab);
	}

	public static T AddChild<T>(this Component self, GameObject prefab) where T : Component {
		// A null prefab returns null here rather than reaching Instantiate.
		if (prefab == null) {
			return null;
		}
		// When the created root has no T, GetComponent gives null but the instance stays in the
		// hierarchy.
		return AddChild(self, prefab).GetComponent<T>();
	}

	public static T AddChild<T>(this GameObject self, GameObject prefab) where T : Component {
		return AddChild<T>(self.transform, prefab);
	}

	public static T AddChild<T>(this Component self, T prefab) where T : Component {
		if (prefab == null) {
			return null;
		}
		return AddChild(self, prefab.gameObject).GetComponent<T>();
	}

	// Resources の path にあるプレハブを生成して子にする.
	public static T AddChild<T>(this Component self, string path) where T : Component {
		// Resources.Load gives null for a missing path, which is logged and turned into a null
		// result.
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null) {
			UUDebug.LogErrorFormat("[UUExt] AddChild : not found \"{0}\"", path);
			return null;
		}
		return AddChild<T>(self, prefab);
	}

	public static T AddChild<T>(this GameObject self, string path) where T : Component {
		return AddChild<T>(self.transform, path);
	}

	public static T InstantiateAndGetComponent<T>(this GameObject prefab) where T : Component {
		return UUMonoBehaviour.InstantiateAndGetComponent<T>(prefab);
	}

	public static void DestroyChildren(this Component self) {
		// Unity defers Destroy to the end of the frame, so the loop over children is not disturbed
		// and childCount is unchanged for the rest of this frame.
		foreach (Transform child in self.transform) {
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	// 子孫全てに action を行う (自身は含まない).
	public static void ActionForAllChildren(this GameObject self, Action<GameObject> action) {
		// Pre-order: each child runs before its own descendants, which all run before the next
		// sibling.
		foreach (Transform child in self.transform) {
			action(child.gameObject);
			ActionForAllChildren(child.gameObject, action);
		}
	}

	public static void SafeDestroy<T>(ref T obj) where T : UnityEngine.Object {
		// The caller's reference is cleared before Destroy, so it reads null at once even though
		// Unity removes the object later in the frame.
		T o = obj;
		obj = null;
		// Unity's overloaded != treats already destroyed objects as null, so those are skipped.
		if (o != null) {
			UnityEngine.Object.Destroy(o);
		}
	}
	#endregion

	#region Transform
	// 子孫から名前で探す (深さ優先). 無ければ null.
	public static Transform FindChildren(this Transform self, string name) {
		// Checks a child, then searches its whole subtree before the next sibling, so a deeper
		// match under an earlier child wins over a later direct child.
		foreach (Transform child in self) {
			if (child.name == name) return child;
			var found = FindChildren(child, name);
			if (found != null) return found;
		}
		return null;
	}

	// ローカルの位置・回転・スケールを初期値に戻す.
	public static void ResetLocal(this Transform self) {
		self.localPosition = Vector3.zero;
		self.localRotation = Quaternion.identity;
		self.localScale = Vector3.one;
	}

	// dst の位置・回転・スケールを src に合わせる.
	public static void SetTransform(this Transform dst, Transform src) {
		// Copies world position and rotation but local scale, since Transform has no settable
		// world scale.
		dst.position = src.position;
		dst.rotation = src.rotation;
		dst.localScale = src.localScale;
	}

	// dst のローカルの位置・回転・スケールを src に合わせる.
	public static void SetLocalTransform(this Transform dst, Transform src) {
		dst.localPosition = src.localPosition;
		dst.localRotation = src.localRotation;
		dst.localScale = src.localScale;
	}

	public static void SetLocalPositionX(this Component self, float x) {
		Transform t = self.transform;
		Vector3 p = t.localPosition;
		p.x = x;
		t.localPosition = p;
	}

	public static void SetLocalPositionY(this Component self, float y) {
		Transform t = self.transform;
		Vector3 p = t.localPosition;
		p.y = y;
		t.localPosition = p;
	}

	public static void SetLocalPositionZ(this Component self, float z) {
		Transform t = self.transform;
		Vector3 p = t.localPosition;
		p.z = z;
		t.localPosition = p;
	}

	public static void SetLocalPositionXY(this Component self, float x, float y) {
		Transform t = self.transform;
		t.localPosition = new Vector3(x, y, t.localPosition.z);
	}

	public static void SetLocalPositionX(this GameObject self, float x) { SetLocalPositionX(self.transform, x); }
	public static void SetLocalPositionY(this GameObject self, float y) { SetLocalPositionY(self.transform, y); }

	public static void SetPositionX(this Component self, float x) {
		Transform t = self.transform;
		Vector3 p = t.position;
		p.x = x;
		t.position = p;
	}

	public static void SetPositionY(this Component self, float y) {
		Transform t = self.transform;
		Vector3 p = t.position;
		p.y = y;
		t.position = p;
	}

	public static void SetPositionXY(this Component self, float x, float y) {
		Transform t = self.transform;
		t.position = new Vector3(x, y, t.position.z);
	}

	public static void SetLocalScaleX(this Component self, float x) {
		Transform t = self.transform;
		Vector3 s = t.localScale;
		s.x = x;
		t.localScale = s;
	}

	public static void SetLocalScaleY(this Component self, float y) {
		Transform t = self.transform;
		Vector3 s = t.localScale;
		s.y = y;
		t.localScale = s;
	}

	/// <summary>
	/// Sets x and y to the same value and keeps z, e.g. 2 turns (1, 1, 5) into (2, 2, 5).
	/// </summary>
	public static void SetLocalScaleXY(this Component self, float value) {
		Transform t = self.transform;
		t.localScale = new Vector3(value, value, t.localScale.z);
	}

	public static void SetLocalScaleXYZ(this Component self, float value) {
		self.transform.localScale = new Vector3(value, value, value);
	}

	public static void SetLocalScaleX(this GameObject self, float x) { SetLocalScaleX(self.transform, x); }
	public static void SetLocalScaleXYZ(this GameObject self, float value) { SetLocalScaleXYZ(self.transform, value); }
	public static void SetLocalScaleXY(this GameObject self, float value) { SetLocalScaleXY(self.transform, value); }

	public static void SetLocalEulerAngleX(this Component self, float x) {
		Transform t = self.transform;
		// localEulerAngles are derived from the stored rotation, so the other two axes may come
		// back as equivalent values such as 350 instead of -10.
		Vector3 e = t.localEulerAngles;
		e.x = x;
		t.localEulerAngles = e;
	}

	public static void SetLocalEulerAngleY(this Component self, float y) {
		Transform t = self.transform;
		Vector3 e = t.localEulerAngles;
		e.y = y;
		t.localEulerAngles = e;
	}

	public static void SetLocalEulerAngleZ(this Component self, float z) {
		Transform t = self.transform;
		Vector3 e = t.localEulerAngles;
		e.z = z;
		t.localEulerAngles = e;
	}

	public static void SetLocalEulerAngleX(this GameObject self, float x) { SetLocalEulerAngleX(self.transform, x); }
	public static void SetLocalEulerAngleZ(this GameObject self, float z) { SetLocalEulerAngleZ(self.transform, z); }

	public static void AddLocalEulerAngleZ(this Component self, float z) {
		Transform t = self.transform;
		Vector3 e = t.localEulerAngles;
		// Adds to the current z angle, e.g. 350 plus 20 sets 370, which is the same rotation as
		// 10.
		e.z += z;
		t.localEulerAngles = e;
	}

	public static void SetWidth(this RectTransform self, float width) {
		// sizeDelta is the size only when the anchors coincide; with stretched anchors it is the
		// difference from the anchored area.
		self.sizeDelta = new Vector2(width, self.sizeDelta.y);
	}

	public static void SetHeight(this RectTransform self, float height) {
		self.sizeDelta = new Vector2(self.sizeDelta.x, height);
	}

	public static void SetOffsetMaxY(this RectTransform self, float y) {
		// offsetMax is the top-right corner's offset from its anchor, so this moves only the top
		// edge.
		self.offsetMax = new Vector2(self.offsetMax.x, y);
	}
	#endregion

	#region UI / 描画
	public static void SetAlpha(this Graphic self, float alpha) {
		Color c = self.color;
		c.a = alpha;
		self.color = c;
	}

	public static void SetAlpha(this SpriteRenderer self, float alpha) {
		Color c = self.color;
		c.a = alpha;
		self.color = c;
	}

	public static void SetAlpha(this Material self, float alpha) {
		Color c = self.color;
		c.a = alpha;
		self.color = c;
	}

	public static Sprite ToSprite(this Texture self) {
		// Only a Texture2D can become a sprite; other texture types such as RenderTexture give
		// null.
		Texture2D texture = self as Texture2D;
		if (texture == null) {
			return null;
		}
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}

	// maxSize に収まる範囲で文字列に合わせた大きさにして、その大きさを返す.
	public static Vector2 CalcSetSize(this Text self, Vector2 maxSize) {
		RectTransform rt = self.rectTransform;
		// The width is applied before preferredHeight is read, so the height is measured at the
		// final wrapped width; text wanting 400 wide with a 300 maximum wraps to 300 and then
		// takes its wrapped height, up to maxSize.y.
		float width = Mathf.Min(self.preferredWidth, maxSize.x);
		rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
		float height = Mathf.Min(self.preferredHeight, maxSize.y);
		Vector2 size = new Vector2(width, height);
		rt.sizeDelta = size;
		return size;
	}
	#endregion

	#region コレクション
	private static int ToIndex<E>(E e) where E : struct {
		// Convert.ToInt32 works on a boxed enum of any underlying type and throws
		// OverflowException for values outside int.
		return Convert.ToInt32(e);
	}

	// 範囲外なら def.
	public static T SafeGet<T>(this T[] self, int index, T def = default(T)) {
		// A null array or an out-of-range index gives def, e.g. index 3 of a 3-element array.
		return self != null && 0 <= index && index < self.Length ? self[index] : def;
	}

	public static T SafeGet<T, E>(this T[] self, E index, T def = default(T)) where E : struct {
		return SafeGet(self, ToIndex(index), def);
	}

	public static T SafeGet<T>(this List<T> self, int index, T def = default(T)) {
		return self != null && 0 <= index && index < self.Count ? self[index] : def;
	}

	// キーが無ければ def.
	public static V SafeGet<K, V>(this Dictionary<K, V> self, K key, V def = default(V)) {
		V value;
		// The key is checked for null first because TryGetValue throws ArgumentNullException on a
		// null key.
		return self != null && key != null && self.TryGetValue(key, out value) ? value : def;
	}

	public static T SafeGetLast<T>(this List<T> self) {
		return self != null && self.Count > 0 ? self[self.Count - 1] : default(T);
	}

	// 列挙値を添字に引く (範囲外は例外).
	public static T Get<T, E>(this T[] self, E index) where E : struct {
		return self[ToIndex(index)];
	}

	// 列挙値を添字に設定する (範囲外は例外).
	public static void Set<T, E>(this T[] self, E index, T value) where E : struct {
		self[ToIndex(index)] = value;
	}

	// 範囲内なら設定する.
	public static void SafeSet<T, E>(this T[] self, E index, T value) where E : struct {
		int i = ToIndex(index);
		if (self != null && 0 <= i && i < self.Length) {
			self[i] = value;
		}
	}

	// 追加または上書きする. removeIfNull なら null のときは取り除く.
	public static void SafeSet<K, V>(this Dictionary<K, V> self, K key, V value, bool removeIfNull = false) {
		// value == null is false for value types, so removeIfNull only affects reference or
		// nullable values.
		if (removeIfNull && value == null) {
			self.Remove(key);
		} else {
			self[key] = value;
		}
	}

	// 既にあれば上書きする.
	public static void SafeAdd<K, V>(this Dictionary<K, V> self, K key, V value) {
		// Uses the indexer, so a duplicate key overwrites where Add would throw.
		self[key] = value;
	}

	// 足りなければ default で埋めて index に設定する.
	public static void ForceSet<T>(this List<T> self, int index, T value) {
		// Pads with default(T) up to index: a count of 2 and an index of 4 adds three defaults,
		// then sets the last one.
		while (self.Count <= index) {
			self.Add(default(T));
		}
		self[index] = value;
	}
	#endregion

	#region 文字列の解析
	public static int SafeParseInt(this string self) {
		int value;
		// NumberStyles.Integer accepts a sign and surrounding spaces but no thousands separators;
		// failure or null gives 0.
		return int.TryParse(self, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	public static float SafeParseFloat(this string self, float def = 0) {
		float value;
		// NumberStyles.Float accepts a decimal point and exponent but no thousands separators, and
		// the invariant culture makes "." the decimal separator on every device.
		return float.TryParse(self, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : def;
	}

	public static bool IsNullOrEmpty(this string self) {
		return string.IsNullOrEmpty(self);
	}

	// "true"/"false" か数値 (0 以外が true).
	public static bool SafeParseBool(this string self) {
		bool value;
		// bool.TryParse ignores case, so "True" works; anything else falls back to integer
		// parsing, so "2" is true and "abc" is false.
		if (bool.TryParse(self, out value)) {
			return value;
		}
		return SafeParseInt(self) != 0;
	}

	public static T ParseForEnum<T>(this string self, T def) {
		T value;
		return TryParseForEnum(self, out value) ? value : def;
	}

	// 列挙子の名前 (または数値) を T に. T が列挙型でなければ false.
	public static bool TryParseForEnum<T>(this string self, out T value) {
		object result;
		// Enum.TryParse also accepts a numeric string, even one that names no member, so "99"
		// yields (T)99.
		if (typeof(T).IsEnum && !string.IsNullOrEmpty(self) && Enum.TryParse(typeof(T), self, out result)) {
			value = (T)result;
			return true;
		}
		value = default(T);
		return false;
	}
	#endregion

	#region 数値・型
	public static int GetEnumLength(this Type self) {
		return Enum.GetValues(self).Length;
	}

	public static float ToRad(this float deg) {
		return deg * Mathf.Deg2Rad;
	}

	public static float ToDeg(this float rad) {
		return rad * Mathf.Rad2Deg;
	}
	#endregion

	#region カメラ
	// self で見たワールド座標 position を, 画面上で同じ位置に見える other のワールド座標に.
	public static Vector3 ToCamera(this Camera self, Vector3 position, Camera other) {
		// Goes through screen space: the screen point keeps the depth from self in z, and other
		// uses that z as its own distance, so the result lies at that distance in front of other.
		return other.ScreenToWorldPoint(self.WorldToScreenPoint(position));
	}
	#endregion
}
