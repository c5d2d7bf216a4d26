/*
 * Static helpers for a Unity program: AES encryption and decryption of text files with a fixed key
 * and IV, bit arithmetic on int-based enum values, and file-system operations that create, move,
 * copy, delete, timestamp and hash files and directories. FileManager's copy routines can send
 * each file through Encryption instead of a plain copy. Its checksum routines join the SHA-256 hex
 * digests of the files in a directory tree into one string. Many of the file helpers catch
 * exceptions, log them through Unity's Debug and return false or an empty result. Others, such as
 * readFile, readline and the timestamp helpers, let exceptions reach the caller.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using System.Security.Cryptography;
using System.Text;
using System.Linq;

public static class Encryption
{
	/// <summary>
	/// Every public method turns these constants into the AES key and IV through UTF-8, so files
	/// written by CreateEncryptedFile are read back with identical bytes. Changing either constant
	/// leaves existing encrypted files undecryptable. Their byte lengths must stay valid AES sizes
	/// (16, 24 or 32 for the key, 16 for the IV), or AesManaged rejects them.
	/// </summary>
	private const string key_seed = "KEY_SEED_PLACEHOLDER_00000000000";
	private const string IV_seed = "IV_PLACEHOLDER00";
	/// <summary>
	/// Reads the whole source as text, encrypts it and writes the ciphertext over encrypted_file.
	/// Any failure is logged and returned as false, including an empty source file, which the
	/// encryptor's argument check rejects.
	/// </summary>
	public static bool CreateEncryptedFile(string plain_file, string encrypted_file)
    {
		try
        {
            string plainText = File.ReadAllText(plain_file);
            File.WriteAllBytes(encrypted_file, EncryptStringToBytes_Aes(plainText, Encoding.UTF8.GetBytes(key_seed), Encoding.UTF8.GetBytes(IV_seed)));
		} 
		catch (Exception ex) 
		{
			Debug.LogError(ex.Message);
			return false;
		}
		return true;

	}

	/// <summary>
	/// Inverse of CreateEncryptedFile, with the output path as the first parameter. A wrong key,
	/// damaged ciphertext or an empty file is logged and returns false.
	/// </summary>
	public static bool CreateUnencryptedFile(string plain_file, string encrypted_file)
	{
		try
		{
			string plainText = DecryptStringFromBytes_Aes(File.ReadAllBytes(encrypted_file), Encoding.UTF8.GetBytes(key_seed), Encoding.UTF8.GetBytes(IV_seed));
			File.WriteAllText(plain_file, plainText);
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message);
			return false;
		}
		return true;

	}

	public static string [] ReadEncryptedFile(string encrypted_file)
	{
		string [] result;
		try
		{
			// The text is split on '\n' only, so text saved with CRLF line ends keeps a trailing
			// '\r' on each line. On failure the caller gets an empty array, not null.
			result = DecryptStringFromBytes_Aes(File.ReadAllBytes(encrypted_file), Encoding.UTF8.GetBytes(key_seed), Encoding.UTF8.GetBytes(IV_seed)).Split(new [] {'\n'}); 
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message);
			return new string[] {};
		}
		return result;
	}

	public static String ReadEncryptedFile_ToString(string encrypted_file)
	{
		// Same decryption as ReadEncryptedFile but without the split or the try/catch, so a
		// missing file or bad ciphertext throws to the caller.
		string result = DecryptStringFromBytes_Aes(File.ReadAllBytes(encrypted_file), Encoding.UTF8.GetBytes(key_seed), Encoding.UTF8.GetBytes(IV_seed));

		return result;
	}

	/// <summary>
	/// Encrypts through a CryptoStream over a MemoryStream using AesManaged defaults (CBC mode,
	/// PKCS7 padding). The StreamWriter encodes the text as UTF-8 without a byte order mark.
	/// </summary>
	private static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
	{
		// Check arguments. 
		if (plainText == null || plainText.Length <= 0)
			throw new ArgumentNullException("plainText");
		if (Key == null || Key.Length == 0)
			throw new ArgumentNullException("Key");
		if (IV == null || IV.Length == 0)
			throw new ArgumentNullException("Key");
		byte[] encrypted;
		// Create an AesManaged object 
		// with the specified key and IV. 
		using (var aesAlg = new AesManaged()) {
			aesAlg.Key = Key;
			aesAlg.IV = IV;

			// Create an encryptor to perform the stream transform.
			ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

			// Create the streams used for encryption. 
			using (MemoryStream msEncrypt = new MemoryStream()) {
				using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
					using (StreamWriter swEncrypt = new StreamWriter(csEncrypt)) {
						swEncrypt.Write(plainText);
					}
					// The bytes are taken only after the StreamWriter is disposed. Disposing it
					// flushes the writer and closes the CryptoStream, which writes the final
					// padded block; reading earlier would lose that block. ToArray still works on
					// the closed MemoryStream.
					encrypted = msEncrypt.ToArray();
				}
			}
		}

		// Return the encrypted bytes from the memory stream. 
		return encrypted;
	}

	/// <summary>
	/// Reverses EncryptStringToBytes_Aes. The StreamReader reads UTF-8 unless a byte order mark
	/// says otherwise, matching the writer. If the key or IV differ, the padding check fails and a
	/// CryptographicException is thrown.
	/// </summary>
	private static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
	{

		// Check arguments.
		if (cipherText == null || cipherText.Length == 0)
			throw new ArgumentNullException("cipherText");
		if (Key == null || Key.Length == 0)
			throw new ArgumentNullException("Key");
		if (IV == null || IV.Length == 0)
			throw new ArgumentNullException("Key");

		// Declare the string used to hold 
		// the decrypted text. 
		string plaintext = null;

		// Create an AesManaged object with the specified key and IV.
		using (var aesAlg = new AesManaged())
		{
			aesAlg.Key = Key;
			aesAlg.IV = IV;

			// Create a decrytor to perform the stream transform
			ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
			
			// Create the streams used for decryption. 
			using (MemoryStream msDecrypt = new MemoryStream(cipherText))
			{
				using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
				{
					using (StreamReader srDecrypt = new StreamReader(csDecrypt))
					{
						plaintext = srDecrypt.ReadToEnd();
					}
				}
			}
		}

		return plaintext;
	}

}

/// <summary>
/// Each method boxes both enums to object and unboxes them as int, so they work only for enums
/// whose underlying type is int; any other underlying type throws InvalidCastException. Results are
/// rebuilt into the first argument's enum type with Enum.ToObject. Only SetFlag is declared as an
/// extension method.
/// </summary>
public static class EnumFlagsUtils
{
	public static Enum SetFlag(this Enum type, Enum value)
	{
		// Ors the masks together: type 5 (0101) with value 2 (0010) gives 7.
		return (Enum)Enum.ToObject(type.GetType(), ((int)(object)type | (int)(object)value));
	}

	public static Enum UnsetFlag(Enum type, Enum value)
	{
		// Clears the bits of value: 7 & ~2 gives 5.
		return (Enum)Enum.ToObject(type.GetType(), ((int)(object)type & ~(int)(object)value));
	}

	public static bool HasFlag(Enum type, Enum value)
	{
		// True only when every bit of value is set in type; a zero value always counts as present,
		// because x & 0 equals 0.
		return ((int)(object)type & (int)(object)value) == (int)(object)value;
	}

	public static Enum ToggleFlag(Enum type, Enum value)
	{
		// XOR flips the bits of value: 5 ^ 1 gives 4, and applying it again restores 5.
		return (Enum)Enum.ToObject(type.GetType(), ((int)(object)type ^ (int)(object)value));
	}
}

/// <summary>
/// Unlike EnumFlagsUtils, HasValue, Add and Remove read value as a bit position, not a mask: they
/// shift 1 left by value's integer.
/// </summary>
public static class EnumUtils
{
	public static IEnumerable<T> GetValues<T>()
	{
		// Enum.GetValues throws ArgumentException when T is not an enum type.
		return Enum.GetValues(typeof(T)).Cast<T>();
	}

	public static T ParseValue<T>(String value)
	{
		foreach (var item in GetValues<T>()) {
			// The upper-cased member name is compared with value exactly as given, so value must
			// already be upper case: for a member Blue, "BLUE" matches but "Blue" does not. With
			// no match the method returns default(T), the zero value, which can't be told apart
			// from a real zero member.
			if (item.ToString().ToUpperInvariant().Equals(value)) {
				return item;
			}
		}

		return default(T);
	}

	public static bool HasValue<T>(this Enum type, T value)
	{
		try {
			// Tests one bit position: with value 3 the mask is 1 << 3 = 8, so type 12 gives true
			// and type 4 gives false. Failed casts return false. Because the test is > 0, position
			// 31 (the sign bit) gives false even when it is set.
			return ((int)(object)type & (0x1 << (int)(object)value)) > 0;
		} catch {
			return false;
		}
	}

	public static bool Is<T>(this Enum type, T value)
	{
		try {
			// Compares the underlying ints, so members of different enum types with equal numbers
			// count as equal; failed casts return false.
			return (int)(object)type == (int)(object)value;
		} catch {
			return false;
		}
	}

	public static T Add<T>(this Enum type, T value)
	{
		try {
			// Sets a bit position: type 1 with value 2 gives 1 | 4 = 5, which is then unboxed into
			// T. A T that isn't int-sized makes the cast throw, and the exception is rethrown as
			// ArgumentException naming T.
			return (T)(object)((int)(object)type | (0x1 << (int)(object)value));
		} catch (Exception ex) {
			throw new ArgumentException(string.Format(
				"Could not append value from enumerated type '{0}'.",
				typeof(T).Name
			), ex);
		}
	}

	public static T Remove<T>(this Enum type, T value)
	{
		try {
			// Clears a bit position: type 5 with value 2 gives 5 & ~4 = 1.
			return (T)(object)((int)(object)type & ~(0x1 << (int)(object)value));
		} catch (Exception ex) {
			throw new ArgumentException(string.Format(
				"Could not remove value from enumerated type '{0}'.",
				typeof(T).Name
			), ex);
		}
	}

	public static T ParseEnum<T>(string value)
	{
		// Parses ignoring case and also accepts numeric strings and comma-separated names. An
		// unknown name throws ArgumentException rather than returning a default as ParseValue
		// does.
		return (T)Enum.Parse(typeof(T), value, true);
	}
}

public static class FileManager {

	private static List<string> AddIntermediateRepositoryPaths(List<string> repositoryPaths, string baseDir)
	{
		List<string> result = new List<string>();

		foreach (string s in repositoryPaths) {
			result = AddIntermediateRepositoryPaths(s, baseDir);
		}

		return result;
	}

	/// <summary>
	/// Obtiene las subcarpetas a partir de una ruta física. Puede filtrar a partir de una carpeta base. 
	/// </summary>
	/// <param name="repositoryPath">ruta física</param>
	/// <param name="repositoryBasePath">carpeta base</param>
	public static List<string> AddIntermediateRepositoryPaths(string repositoryPath, string repositoryBasePath)
	{
		List<string> result = new List<string>();
				
		List<string> dirlevels = new List<string>();
		dirlevels.Add(repositoryBasePath);
		// The split drops the base path as well as both separators, and the base is then added
		// back as the first level. For example, base C:\repo and path C:\repo\a\b give the levels
		// C:\repo, a and b, which the loop chains with backslashes.
		dirlevels.AddRange(repositoryPath.Split(new string[] { repositoryBasePath, @"\", @"/" }, System.StringSplitOptions.RemoveEmptyEntries));

		string currentDir = null;
		for (int i = 0; i < dirlevels.Count; i++) {
			string dirlevel = dirlevels[i];
			if (string.IsNullOrEmpty(currentDir)) {
				currentDir = dirlevel;
			} else {
				currentDir = currentDir + @"\" + dirlevel;
			}
			// Only levels missing on disk are kept, ordered outermost first, so they can be
			// created front to back. In the example above, if only C:\repo exists, the result is
			// C:\repo\a and C:\repo\a\b.
			if (!result.Contains(currentDir))
			{
				if(!Directory.Exists(currentDir))
					result.Add(currentDir);
			}
		}
		
		return result;
	}

	public static string[] IntermediatePaths(string path)
	{
		// Builds cumulative prefixes, each starting with a backslash: "a/b/c" gives \a, \a\b and
		// \a\b\c. Empty segments from leading or doubled separators are dropped.
		string[] parts = path.Split(new string[] { @"\", @"/" }, System.StringSplitOptions.RemoveEmptyEntries);
		string[] result = new string[parts.Length];
		string acc = "";
		
		for (int i=0;i<parts.Length;i++)
		{
			result[i] = acc + @"\" + parts[i];
			acc = acc + @"\" + parts[i];
		}
		
		return result;
	}

	/// <summary>
	/// Crea un directorio a partir de una ruta fija. La ruta debe ser absoluta y apuntar a una partición física.
	/// </summary>
	/// <param name="path">ruta que se pretende crear</param>
	/// <returns>Boool indicando si ha ido bien</returns>
	private static bool CreateDirectory(string path, string rootPath)
	{
		List<string> paths = AddIntermediateRepositoryPaths(path, rootPath);

		foreach (string s in paths)
		{
			string realPath = rootPath + s;
			// With an empty rootPath the first level returned is the empty string itself, and this
			// check skips it.
			if (!string.IsNullOrEmpty(realPath))
			{
				// Nothing is created when the full path already exists. Directory.CreateDirectory
				// also creates missing parents and does nothing for folders that already exist.
				if (!Directory.Exists(path))
				{
					try
					{
						Directory.CreateDirectory(realPath);
					}
					catch(Exception ex)
					{
						Debug.LogError("FileManager ERROR: CreateDirectory: " + ex + ", " + ex.StackTrace);
						return false;
					}
				}
			}
			
		}

		return true;
	}

	public static bool MoveDirectory(string sourcePath, string targetPath, bool old = false)
	{
		DirectoryInfo source = new DirectoryInfo(sourcePath);

		if (!Directory.Exists(sourcePath))
			return true;

		// The target tree is created first, which normally leaves targetPath existing, so the
		// contents are then merged item by item below. A missing source returned true above,
		// before anything was touched.
		bool result = CreateDirectory(targetPath, "");
		if (!result)
			return false;
		
		if (source.Exists)
		{
			if (!Directory.Exists(targetPath))
			{
				try
				{
					source.MoveTo(targetPath);
				}
				catch(Exception ex)
				{
					Debug.LogError("FileManager ERROR MoveDirectory: " + ex + ", " + ex.StackTrace);
					// && binds tighter than ||, so old alone is enough. Otherwise the exception
					// text must mention both a sharing violation and ".tsn" for the retry with old
					// cleared to run.
					if (old || ex.ToString().ToLower().Contains("sharing violation") && ex.ToString().ToLower().Contains(".tsn"))
					{
						//Obligamos que se cree el directorio
						Directory.CreateDirectory(targetPath);
						return MoveDirectory(sourcePath, targetPath, false);
					}
					else
						return false;
				}
			}
			else
			{
				// Subdirectories are merged before files, and the source is deleted recursively
				// only after every child move succeeded. The first failure returns false and
				// leaves whatever was already moved in the target.
				DirectoryInfo[] dirsToMove = source.GetDirectories();

				foreach (DirectoryInfo dir in dirsToMove)
				{
					result = MoveDirectory(sourcePath + "/" + dir.Name, targetPath + "/" + dir.Name);
					if (!result)
						return false;
				}

				FileInfo[] filesToMove = source.GetFiles();
				foreach (FileInfo file in filesToMove)
				{
					// old reaches MoveFile for files at this level, but the recursive calls for
					// subdirectories use the default false.
					result = MoveFile(sourcePath + "/" + file.Name, targetPath + "/" + file.Name, old);
					if (!result)
						return false;
				}
				try
				{
					source.Delete(true);
				}
				catch (Exception ex)
				{
					Debug.LogError("FileManager ERROR MoveDirectory: " + ex + ", " + ex.StackTrace);

					return false;
				}
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	public static bool MoveFile(string sourcePath, string targetPath, bool old = false)
	{
		FileInfo sourceFile = new FileInfo(sourcePath);
		// A missing source returns true. An existing target is replaced by copy-then-delete,
		// because FileInfo.MoveTo(string) fails when the destination exists.
		if (sourceFile.Exists)
		{
			try
			{
				if (File.Exists(targetPath))
				{
					sourceFile.CopyTo(targetPath, true);
					sourceFile.Delete();
				}
				else
				{
					sourceFile.MoveTo(targetPath);
				}
				
			}
			catch (Exception ex)
			{
				Debug.LogError("FileManager ERROR MoveFile: " + ex + ", " + ex.StackTrace);
				// The failure counts as success when old is set or the message names a sharing
				// violation on a .tsn file; in that case the source file may remain.
				if (old || ex.ToString().ToLower().Contains("sharing violation") && ex.ToString().ToLower().Contains(".tsn"))
				{
					return true;
				}
				else
					return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Deletes top-level files and directories whose full path doesn't contain ".svn", with
	/// directories removed recursively. Failures are swallowed so the remaining entries are still
	/// tried. If absoluterepositoryPath itself contains ".svn", nothing is deleted.
	/// </summary>
	public static void ClearWorkingCopy(string absoluterepositoryPath)
	{
		if (Directory.Exists(absoluterepositoryPath))
        {
			string[] files = Directory.GetFiles(absoluterepositoryPath);
			string[] dirs;

			foreach (string file in files)
            {
				if (!file.Contains(".svn"))
				{
					try
					{
						File.Delete(file);
					}
					catch { }
				}
            }

			dirs = Directory.GetDirectories(absoluterepositoryPath);
            foreach (string dir in dirs)
            {
				if(!dir.Contains(".svn"))
				{
					try
					{
						Directory.Delete(dir, true);
					}
					catch { }
				}
            }
        }
    }

	/// <summary>
	/// Crea todo el árbol de directorios comprendido en una ruta, en caso de que no existan. 
	/// </summary>
	/// <param name="absoluterepositoryPath">Ruta que se quiere comprobar</param>
	public static void createintermediatefolders(string absoluterepositoryPath)
	{
		string abs = absoluterepositoryPath;
		// Directory.CreateDirectory builds every missing level at once. Null or empty input is
		// ignored, and failures are only logged.
		if (!string.IsNullOrEmpty(abs))
		{
			if (!Directory.Exists(abs))
			{
				Debug.Log("Creating path " + abs);
				try
				{
					Directory.CreateDirectory(abs);
				}
				catch (Exception ex)
				{
					Debug.LogError("FileManager ERROR createintermediatefolders: " + ex);
				}
			}
		}
	}

	/// <summary>
	/// Deprecia un directorio asignándole como fecha de última escritura el 1 de Enero de 1990 
	/// </summary>
	public static void DeprecateDirectory(string directory)
	{
		try
		{
			// A fixed old write time makes isOlderThan report this directory as older than any
			// source written later; errors are swallowed.
			DateTime dat = new DateTime(1990, 1, 1);
			Directory.SetLastWriteTime(directory, dat);
		}
		catch { }
	}

	public static void setolderthan(string sourcedir, string targetdir)
	{
		DateTime dat = Directory.GetLastWriteTime(sourcedir);
		// Gives targetdir a write time five seconds after sourcedir's: a source at 10:00:00 makes
		// the target 10:00:05, so isOlderThan(sourcedir, targetdir) then returns false.
		DateTime newWriteTime = dat.AddSeconds(5);
		Directory.SetLastWriteTime(targetdir, newWriteTime);
	}

	public static void createFile(string file, string content,bool thisone)
	{
		// Splits at the last slash or backslash: "dir/sub\f.txt" gives path "dir/sub" and name
		// "f.txt". With no separator the file goes into ".".
		int sep = Math.Max(file.LastIndexOf("\\"), file.LastIndexOf("/"));
		string path = sep >= 0 ? file.Substring(0, sep) : ".";
		string name = file.Substring(sep + 1);

		createFile(path, name, content);
	}

	public static void createFile(string path, string name, string content = "")
	{
		try
		{
			Debug.LogWarning("FileManager createFile: trying to create " + path + "\\" + name);

			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			// File.Create's handle is closed before WriteAllText reopens the file, which would
			// fail while it stayed open. WriteAllText then replaces any existing content.
			FileStream fs = File.Create(path + "\\" + name);
			fs.Close();
			File.WriteAllText(path + "\\" + name, content);
		}
		catch (Exception ex)
		{
			Debug.LogError("FileManager ERROR createFile: " + ex);
		}
	}

	public static void setolderthanFile(string sourcedir, string filepath)
	{
		// Same five-second offset as setolderthan, but applied to a file, so
		// isOlderThanFile(sourcedir, filepath) afterwards returns false.
		DateTime dat = Directory.GetLastWriteTime(sourcedir);
		DateTime newWriteTime = dat.AddSeconds(5);
		File.SetLastWriteTime(filepath, newWriteTime);
	}

	public static string readRawFile(string path)
	{
		return File.ReadAllText(path);
	}

	public static void seterror(string targetdir)
	{
		// A fixed date far earlier than DeprecateDirectory's, so isOlderThan(source, targetdir) is
		// true for any source written since; errors propagate.
		DateTime dat = new DateTime(1710, 10, 10);
		Directory.SetLastWriteTime(targetdir, dat);
	}

	public static bool isOlderThan(string sourcedir, string targetdir)
	{
		// True only when targetdir was written strictly before sourcedir; equal times give false.
		// For a missing path, GetLastWriteTime returns a very early fixed time instead of
		// throwing, so a missing target counts as older.
		DateTime targetdate = Directory.GetLastWriteTime(targetdir);
		DateTime sourcedate = Directory.GetLastWriteTime(sourcedir);
		return targetdate.CompareTo(sourcedate) < 0;
	}

	public static bool isOlderThanFile(string sourcedir, string targetfile)
	{
		DateTime targetdate = File.GetLastWriteTime(targetfile);
		DateTime sourcedate = Directory.GetLastWriteTime(sourcedir);
		// Both times are logged before the same strict comparison as isOlderThan.
		Debug.Log(targetfile + ": " + targetdate);
		Debug.Log(sourcedir + ": " + sourcedate);
		return targetdate.CompareTo(sourcedate) < 0;
	}

	public static bool existDirectory(string path)
	{
        try
        {
			return Directory.Exists(path);
        }
        catch
        {
			return false;
        }
	}

	public static bool CreateDirectory(string path)
	{
		try
		{
			// Forward slashes become backslashes before creation; outside Windows, a backslash is
			// an ordinary file-name character.
			Directory.CreateDirectory(path.Replace("/","\\"));
			return true;
		}
		catch
		{
			return false;
		}
	}

	public static bool DeleteDirectory(string path)
	{
		try
		{
			// Recursive delete; a missing path or any entry that can't be removed returns false.
			Directory.Delete(path,true);
			return true;
		}
		catch
		{
			return false;
		}
	}
	public static bool existFile(string path)
	{
		try
		{
			return File.Exists(path);
		}
		catch
		{
			return false;
		}
	}

	public static string[] readFile(string path)
	{
		string textFormFile = File.ReadAllText(path);
		// Removing every \r first makes CRLF and LF files split the same way. Empty entries are
		// kept, so a trailing newline yields a final empty element.
		textFormFile = textFormFile.Replace("\r", "");
		return textFormFile.Split(new string[] { "\n" }, System.StringSplitOptions.None);
	}

	public static string readline(string path, int line = 0)
	{
		string ret = string.Empty;
		StreamReader strm = new StreamReader(path);

		// Reads line + 1 lines and keeps the last, so line is zero-based; past the end ReadLine
		// gives null, which is what gets returned.
		for (int i = 0; i <= line; i++)
		{
			ret = strm.ReadLine();
		}

		strm.Close();
		return ret;
	}

	public static bool copyFile(string sourcepath, string destinationpath)
	{
		// Normalises to backslashes and collapses doubled backslashes once, so "a//b" becomes
		// "a\b".
		sourcepath = sourcepath.Replace("/", "\\").Replace("\\\\", "\\");
		destinationpath = destinationpath.Replace("/", "\\").Replace("\\\\", "\\");
		try
		{
			// The parent folder is everything before the last backslash and is created if missing.
			// A destination with no backslash makes LastIndexOf return -1, Remove throw and the
			// method return false.
			if (!existDirectory(destinationpath.Remove(destinationpath.LastIndexOf("\\"), destinationpath.Length- destinationpath.LastIndexOf("\\"))))
			{
				CreateDirectory(destinationpath.Remove(destinationpath.LastIndexOf("\\"), destinationpath.Length - destinationpath.LastIndexOf("\\")));
			}
			if(existFile(destinationpath))
			{
				// Any existing destination is deleted first, because File.Copy without overwrite
				// fails on an existing file.
				DeleteFile(destinationpath);
			}
			File.Copy(sourcepath, destinationpath);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	public static bool DeleteFile(string path)
	{
		try
		{
			// Returns true only when a file existed and was removed; a missing file gives false.
			if(existFile(path))
			{
				File.Delete(path);
				return true;
			}
			return false;
		}
		catch
		{
			return false;
		}
	}
	
	public static string[] ObtainFilesInADirectory(string path, string pattern = "", SearchOption searchoption = SearchOption.AllDirectories)
	{
		// With no pattern only top-level files are listed and searchoption has no effect. With a
		// pattern the default option searches every subdirectory. Errors give an empty array.
		if (string.IsNullOrEmpty(pattern))
		{
			try
			{
				return Directory.GetFiles(path);
			}
			catch
			{
				return new string[] { };
			}
		}
		else
		{
			try
			{
				return Directory.GetFiles(path, pattern, searchoption);
			}
			catch
			{
				return new string[] { };
			}
		}
	}

	public static string[] ObtainSubDirectories(string path)
	{
		try
		{
			// Immediate subdirectories only; errors give an empty array.
			return Directory.GetDirectories(path);
		}
		catch
		{
			return new string[] { };
		}
	}

	public static  void deleteFilesInaDirectory(string path, string filter = "")
	{
		try
		{
			// Deletes top-level files only, and a non-empty filter is a plain substring test on
			// the name, not a wildcard. The first failed delete stops the loop and is logged.
			DirectoryInfo di = new DirectoryInfo(path);

			foreach (System.IO.FileInfo file in di.GetFiles())
			{
				if(string.IsNullOrEmpty(filter))
				{
					file.Delete();
				}
				else
				{
					if(file.Name.Contains(filter))
					{
						file.Delete();
					}
				}
			}
		}
		catch(SystemException ex)
		{
			Debug.LogError("ERROR deleteFilesInaDirectory: " + ex + ", " + ex.StackTrace);
		}
     
	}

	/// <summary>
	/// Copy a directory in other folder
	/// </summary>
	/// <param name="sourceDirName">original directory</param>
	/// <param name="destDirName">destination directory</param>
	/// <param name="copySubDirs">indicates if the copy has to be recursive over subdirectories</param>
	public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool encrypt = false)
	{
		// A missing source logs a warning and returns without throwing. Files go through copyFile,
		// which replaces existing targets, or through Encryption.CreateEncryptedFile; neither
		// result is checked, so one failed file doesn't stop the copy.
		if (!Directory.Exists(sourceDirName))
		{
			Debug.LogWarning("<color=red>" + sourceDirName + " no se encuentra el directorio</color>");
			return;
		}
			

		// Get the subdirectories for the specified directory.
		DirectoryInfo dir = new DirectoryInfo(sourceDirName);
		DirectoryInfo[] dirs = dir.GetDirectories();

		if (!dir.Exists)
		{
			throw new DirectoryNotFoundException(
				"Source directory does not exist or could not be found: "
				+ sourceDirName);
		}

		// If the destination directory doesn't exist, create it. 
		if (!Directory.Exists(destDirName))
		{
			Directory.CreateDirectory(destDirName);
		}

		// Get the files in the directory and copy them to the new location.
		FileInfo[] files = dir.GetFiles();
		foreach (FileInfo file in files)
		{
			string temppath = Path.Combine(destDirName, file.Name);
			if (encrypt)
			{
				// An empty source file fails the encryptor's argument check, so it is logged and
				// no destination file is written.
				Encryption.CreateEncryptedFile(file.FullName, temppath);
			}
			else
			{
				copyFile(file.FullName, temppath);
			}
		}

		// If copying subdirectories, copy them and their contents to new location.
		if (copySubDirs)
		{
			foreach (DirectoryInfo subdir in dirs)
			{
				string temppath = Path.Combine(destDirName, subdir.Name);
				// Subdirectories are copied depth-first with the same flags.
				DirectoryCopy(subdir.FullName, temppath, copySubDirs ,encrypt);
			}
		}
	}

	/// <summary>
	/// Copy a directory in other folder, ignoring some paths
	/// </summary>
	/// <param name="sourceDirName">original directory</param>
	/// <param name="destDirName">destination directory</param>
	/// <param name="copySubDirs">indicates if the copy has to be recursive over subdirectories</param>
	/// <param name="filterpaths">list with the ignored paths</param>
	public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, List<string> filterpaths, bool encrypt = false)
	{
		// Works like the overload above, but skips files and subdirectories whose full path equals
		// an entry of filterpaths, ignoring case. Each entry is resolved with FileInfo or
		// DirectoryInfo, so relative entries resolve against the current directory.
		if (!Directory.Exists(sourceDirName))
		{
			Debug.LogWarning("<color=red>" + sourceDirName + " no se encuentra el directorio</color>");
			return;
		}
		
		// Get the subdirectories for the specified directory.
		DirectoryInfo dir = new DirectoryInfo(sourceDirName);
		DirectoryInfo[] dirs = dir.GetDirectories();

		if (!dir.Exists)
		{
			throw new DirectoryNotFoundException(
				"Source directory does not exist or could not be found: "
				+ sourceDirName);
		}

		// If the destination directory doesn't exist, create it. 
		if (!Directory.Exists(destDirName))
		{
			Directory.CreateDirectory(destDirName);
		}

		// Get the files in the directory and copy them to the new location.
		FileInfo[] files = dir.GetFiles();
		foreach (FileInfo file in files)
		{
			bool cont = false;
			// Skips any file whose lower-cased full path contains ".meta" anywhere, for example
			// also "notes.metadata".
			if (file.FullName.ToLower().Contains(".meta"))
            {
				continue;
            }
			foreach(string filterpath in filterpaths)
            {
				FileInfo filterFile = new FileInfo(filterpath);
				if(filterFile.FullName.ToLower().Equals(file.FullName.ToLower()) || (filterFile.FullName.ToLower()+".meta").Equals(file.FullName.ToLower()))
                {
					cont = true;
					break;
                }
            }
			if (!cont)
			{
				string temppath = Path.Combine(destDirName, file.Name);
				if (encrypt)
				{
					Encryption.CreateEncryptedFile(file.FullName, temppath);
				}
				else
				{
					copyFile(file.FullName, temppath);
				}
			}
		}

		// If copying subdirectories, copy them and their contents to new location.
		if (copySubDirs)
		{
			foreach (DirectoryInfo subdir in dirs)
			{
				bool cont = false;
				foreach (string filterpath in filterpaths)
				{
					DirectoryInfo filterFile = new DirectoryInfo(filterpath);
					if (filterFile.FullName.ToLower().Equals(subdir.FullName.ToLower()) || (filterFile.FullName.ToLower()+".meta").Equals(subdir.FullName.ToLower()))
					{
						cont = true;
						break;
					}
				}
				if (!cont)
				{
					// The child path is built with a backslash, and the same filter list and flags
					// are passed down.
					DirectoryCopy(subdir.FullName, destDirName +"\\"+subdir.Name, copySubDirs, filterpaths,encrypt);
				}
			}
		}
	}

	/// <summary>
	/// Obtains all the subdirectories that exits in a given path, filtering by pattern
	/// </summary>
	/// <param name="dirPath">directory to search</param>
	/// <param name="filter">pattern to filter</param>
	public static string[] ObtainAllDirectories(string dirPath, string filter = ".svn")
	{
		// Returns the full paths of every file and directory under dirPath, depth-first, with each
		// directory listed before its contents. A path containing filter is skipped together with
		// everything under it. With an empty filter every path contains it, so nothing is
		// returned.
		List<string> lstFiles = new List<string>();

		DirectoryInfo dir = new DirectoryInfo(dirPath);

		if (!dirPath.Contains(filter))
		{

			foreach (System.IO.FileInfo f in dir.GetFiles())
			{
				lstFiles.Add(f.FullName);
			}

			foreach (System.IO.DirectoryInfo d in dir.GetDirectories())
			{
				lstFiles.Add(d.FullName);
				lstFiles.AddRange(ObtainAllDirectories(d.FullName, filter));
			}
		}


		return lstFiles.ToArray();
	}

	/// <summary>
	///  Genera un checksum de un directorio
	/// </summary>
	/// <param name="pathtobechecked">ruta del directorio del que se quiere conseguir el checksum</param>
	/// <param name="VersionFileName">El nodo del checksum a partir del cual se obtiene el checksum</param>
	/// <param name="recursive">Indica que el checksum se va a calcular de manera recursiva</param>
	/// <returns>La representación en string del checksum calculado a partir del directorio</returns>
	public static string createCheckSum(string pathtobechecked, string VersionFileName, bool recursive = true)
	{
		try
		{
			// IO and access errors are logged and give an empty string; a directory with no hashed
			// files also gives an empty string.
			return GetDirectoryCheckSum(pathtobechecked, VersionFileName, recursive);
		}
		catch(SystemException ex)
		{
			Debug.LogError("Filemanager: ERROR creating CheckSum: " + ex + ", " + ex.StackTrace);
			return string.Empty;
		}
	}

	/// <summary>
	/// Obtiene el checksum de un directorio
	/// </summary>
	public static string GetDirectoryCheckSum(string directory, string VersionFileName, bool recursive = true)
	{
		string result = "";
		
		DirectoryInfo dirInfo;

		try
		{
			dirInfo = new DirectoryInfo(directory);
		}
		catch (Exception ex)
		{
			Debug.LogError("ERROR GetDirectoryCheckSum: " + ex + ", " + ex.StackTrace);
			return result;
		}

		// A missing directory throws here, since the DirectoryInfo constructor above doesn't check
		// existence.
		FileInfo[] filesInfo = dirInfo.GetFiles();
		DirectoryInfo[] dirInfos = dirInfo.GetDirectories();
		if (recursive)
		{
			// The result joins 64-character hex digests: subdirectories first (skipping names
			// containing ".svn"), then this directory's files in the order the file system lists
			// them. Two hashed files give a 128-character string.
			foreach (DirectoryInfo dir in dirInfos)
			{
				if (!dir.Name.Contains(".svn"))
				{
					result += GetDirectoryCheckSum(dir.FullName, VersionFileName, true);
				}
			}
		}

		foreach (FileInfo file in filesInfo)
		{
			// Files whose name contains VersionFileName are left out of the checksum; an empty
			// VersionFileName matches every name, so no files here are hashed.
			if (!file.Name.Contains(VersionFileName))
			{
				result += GetChecksum(file);
			}
		}

		return result;
	}

	/// <summary>
	/// Calcula el checksum de un archivo y lo devuelve en forma de string
	/// </summary>
	public static string GetChecksum(FileInfo fileinfo)
	{
		string result = "";
		// FileShare.ReadWrite lets the file be hashed while other processes have it open for
		// writing.
		FileStream stream = fileinfo.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

		stream.Position = 0;
		SHA256Managed sha = new SHA256Managed();
		byte[] hash = sha.ComputeHash(stream);
		stream.Close();

		// BitConverter gives dash-separated uppercase pairs; removing the dashes leaves 64 hex
		// characters for SHA-256's 32 bytes.
		result = BitConverter.ToString(hash).Replace("-", string.Empty);

		return result;
	}
}
