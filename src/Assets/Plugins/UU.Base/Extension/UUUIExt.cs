/*
 * Plain static wrappers that forward to the UUExt extension methods, plus width and height read
 * from an object's RectTransform rect. The explicit cast throws InvalidCastException if the object
 * has no RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UU {
	public static class UUUIExt {
		public static void SetAlpha(Graphic graphic, float alpha) {
			graphic.SetAlpha(alpha);
		}

		public static float GetWidth(GameObject obj) {
			return ((RectTransform)obj.transform).rect.width;
		}

		public static float GetHeight(GameObject obj) {
			return ((RectTransform)obj.transform).rect.height;
		}

		public static Vector2 CalcSetSize(Text text, Vector2 maxSize) {
			return text.CalcSetSize(maxSize);
		}

		public static Sprite ToSprite(Texture2D texture) {
			return texture.ToSprite();
		}
	}
}
