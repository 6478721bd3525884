/*
 * Reads, writes and deletes files under Unity's persistent data folder, optionally encrypting both
 * path names and contents with AES. With encrypt set, GetPersistentFilePath replaces each path
 * segment with MakeEncryptString's hex form. Contents go through Encrypt on write and Decrypt on
 * read, so a file must be read with the same flag it was written with. ReadString reports a
 * missing, unreadable or undecryptable file as false instead of throwing. WriteString can also
 * drop a backup-exclusion tag into the file's folder.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace UU
{
	/// <summary>
	/// ファイルの読み書き。永続領域 (Application.persistentDataPath) の下のファイルと、暗号化して保存する文字列。
	/// 暗号化は AES-128 (CBC, PKCS7) の共通鍵。内容は書くごとに新しい IV を先頭に付ける。
	/// 名前 (MakeEncryptString) は同じ名前がいつも同じ名前になるよう固定の IV で暗号化し、16 進の文字列にする。
	/// </summary>
	public static class FileUtility
	{
		/// <summary>
		/// Both arrays are 16 bytes, matching the AES-128 key size and the AES block size used for
		/// the name IV.
		/// </summary>
		static readonly byte[] s_key = Encoding.ASCII.GetBytes("UU.FileUtility.K");
		static readonly byte[] s_nameIV = Encoding.ASCII.GetBytes("UU.FileUtility.N");

		/// <summary>バックアップ対象外の印 (Cache Directory Tagging Specification)。</summary>
		const string NoBackupTagName = "CACHEDIR.TAG";
		/// <summary>
		/// The tag file must begin with this signature line to count as a tag under the tagging
		/// specification.
		/// </summary>
		const string NoBackupTag = "Signature: 8a477f597d28d172789f06886806bc55\n# UU.FileUtility: no backup\n";

		/// <summary>永続領域の下の path の絶対パス。encrypt なら path の各部分の名前を暗号化する。</summary>
		public static string GetPersistentFilePath(string path, bool encrypt)
		{
			if (encrypt)
			{
				// Splits on both separator kinds and encrypts each non-empty segment on its own,
				// so folders stay folders: "AssetBundle/groupA" becomes two hex names. Empty
				// segments from doubled or edge separators stay empty, and Path.Combine skips
				// them.
				string[] parts = path.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
				for (int i = 0; i < parts.Length; ++i)
				{
					if (parts[i].Length > 0)
					{
						parts[i] = MakeEncryptString(parts[i]);
					}
				}
				path = Path.Combine(parts);
			}
			return Path.Combine(Application.persistentDataPath, path);
		}

		public static bool ReadPersistentString(string directory, string name, out string value, bool encrypt)
		{
			// The directory and the name are joined before encryption, so each is encrypted as its
			// own segment, as in the write and delete methods.
			return ReadString(GetPersistentFilePath(Path.Combine(directory, name), encrypt), out value, encrypt);
		}

		public static void WritePersistentString(string directory, string name, string value, bool encrypt, bool noBackup = false)
		{
			WriteString(GetPersistentFilePath(Path.Combine(directory, name), encrypt), value, encrypt, noBackup);
		}

		public static void DeletePersistentFile(string directory, string name, bool encrypt)
		{
			DeleteFile(GetPersistentFilePath(Path.Combine(directory, name), encrypt));
		}

		public static void DeletePersistentDirectory(string directory, bool encrypt)
		{
			string path = GetPersistentFilePath(directory, encrypt);
			if (Directory.Exists(path))
			{
				// Deletion is recursive, so the whole subtree goes; a missing folder is ignored.
				Directory.Delete(path, true);
			}
		}

		/// <summary>path の文字列を読む。無い・読めない・復号できない時は false。</summary>
		public static bool ReadString(string path, out string value, bool encrypt)
		{
			value = null;
			if (!File.Exists(path))
			{
				return false;
			}

			try
			{
				byte[] bytes = File.ReadAllBytes(path);
				if (encrypt)
				{
					// A file shorter than one IV, or one with bad padding, throws
					// CryptographicException here, and the catch below turns that into false.
					bytes = Decrypt(bytes);
				}
				value = Encoding.UTF8.GetString(bytes);
				return true;
			}
			catch (IOException)
			{
				return false;
			}
			catch (CryptographicException)
			{
				return false;
			}
		}

		/// <summary>path に文字列を書く (フォルダも作る)。noBackup ならバックアップ対象外の印を付ける。</summary>
		public static void WriteString(string path, string value, bool encrypt, bool noBackup)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));

			// A null value is written as an empty file.
			byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
			if (encrypt)
			{
				bytes = Encrypt(bytes);
			}
			File.WriteAllBytes(path, bytes);

			if (noBackup)
			{
				// The tag marks the file's folder, not the file itself.
				SetNoBackupFlag(path);
			}
		}

		public static void DeleteFile(string path)
		{
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		/// <summary>名前を暗号化した、ファイル名に使える文字列 (16 進)。同じ名前は同じ文字列になる。</summary>
		public static string MakeEncryptString(string name)
		{
			using (Aes aes = NewAes())
			{
				// PKCS7 padding rounds up to whole 16-byte blocks. A 5-byte name gives 16 bytes,
				// i.e. 32 hex characters, and a 16-byte name gives 32 bytes, i.e. 64 hex
				// characters.
				byte[] bytes = aes.EncryptCbc(Encoding.UTF8.GetBytes(name), s_nameIV);
				return System.Convert.ToHexString(bytes).ToLowerInvariant();
			}
		}

		/// <summary>
		/// path (フォルダ、またはファイルのあるフォルダ) をバックアップの対象から外す。
		/// iOS の除外フラグに当たるものとして、フォルダにバックアップ対象外の印 CACHEDIR.TAG を置く。
		/// </summary>
		public static void SetNoBackupFlag(string path)
		{
			string directory = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
			if (!Directory.Exists(directory))
			{
				return;
			}

			string tagPath = Path.Combine(directory, NoBackupTagName);
			// An existing tag file is left untouched, so repeated calls write it only once.
			if (!File.Exists(tagPath))
			{
				File.WriteAllText(tagPath, NoBackupTag);
			}
		}

		static Aes NewAes()
		{
			Aes aes = Aes.Create();
			aes.Key = s_key;
			return aes;
		}

		static byte[] Encrypt(byte[] plain)
		{
			using (Aes aes = NewAes())
			{
				// A fresh random IV on each write makes identical contents encrypt differently.
				// The IV is stored in front so Decrypt can recover it: 10 plain bytes give 16 IV
				// bytes plus 16 cipher bytes, 32 in all.
				aes.GenerateIV();
				byte[] body = aes.EncryptCbc(plain, aes.IV);
				byte[] result = new byte[aes.IV.Length + body.Length];
				aes.IV.CopyTo(result, 0);
				body.CopyTo(result, aes.IV.Length);
				return result;
			}
		}

		static byte[] Decrypt(byte[] data)
		{
			using (Aes aes = NewAes())
			{
				// BlockSize is in bits; AES uses 128, which gives the 16-byte IV that Encrypt put
				// in front.
				int ivLength = aes.BlockSize / 8;
				if (data.Length < ivLength)
				{
					throw new CryptographicException("too short");
				}
				byte[] iv = new byte[ivLength];
				System.Array.Copy(data, iv, ivLength);
				return aes.DecryptCbc(new System.ReadOnlySpan<byte>(data, ivLength, data.Length - ivLength), iv);
			}
		}
	}
}
