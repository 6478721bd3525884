/*
 * Thin wrappers over Unity's Debug logging, plus a helper that prefixes a message with its
 * caller's file and method names.
 */
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

// ログ出力. UnityEngine.Debug を通して書き出す.
public static class UUDebug {
	public enum LogType {
		Normal,
		Warning,
		Error,
	}

	public static void LogWarning(object message) {
		Debug.LogWarning(message);
	}

	public static void LogError(object message) {
		Debug.LogError(message);
	}

	public static void LogErrorFormat(string format, params object[] args) {
		// Without arguments the text is logged as it is, so braces in a plain message are not
		// parsed as format items.
		if (args == null || args.Length == 0) {
			Debug.LogError(format);
		} else {
			Debug.LogErrorFormat(format, args);
		}
	}

	// 呼び出し元 (ファイル名.メソッド名) を前に付けた文字列を返す.
	public static string ToLog(string message = "", [CallerMemberName] string member = "", [CallerFilePath] string file = "") {
		// Backslashes become forward slashes so that Windows-style caller paths split correctly.
		// For example, file C:\src\Foo.cs, member Bar and message x give "[Foo.Bar] x".
		return string.Format("[{0}.{1}] {2}", Path.GetFileNameWithoutExtension(file.Replace('\\', '/')), member, message);
	}
}
