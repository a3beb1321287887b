/*
 * Static helpers for plain or AES-encrypted text files, whole-file encryption with deskey, MD5
 * file hashing and dotted version comparison. Every AES call here passes aeskey.strIV, and both
 * key pairs are static fields shared by all callers.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class BundleSys
{
	public static AssetBundleDes.keyDes deskey = new AssetBundleDes.keyDes("DES_KEY_PLACEHOLDER", "DES_IV_PLACEHOLDER");

	public static AssetBundleDes.keyDes aeskey = new AssetBundleDes.keyDes("AES_KEY_PLACEHOLDER", "AES_IV_PLACEHOLDER");

	public static void WriteTextFile(string path, string text, bool isDes = false)
	{
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		// With isDes set, the file holds raw encrypted bytes and must be read back with
		// ReadTextFile(path, true).
		if (isDes)
		{
			File.WriteAllBytes(path, AssetBundleDes.AESEncrypt(Encoding.UTF8.GetBytes(text), aeskey.strIV));
		}
		else
		{
			File.WriteAllText(path, text);
		}
	}

	public static string ReadTextFile(string path, bool isDes = false)
	{
		// Any failure, such as a missing file or a failed decrypt, yields an empty string, so the
		// caller cannot tell it apart from an empty file.
		try
		{
			if (isDes)
			{
				return Encoding.UTF8.GetString(AssetBundleDes.AESDecrypt(File.ReadAllBytes(path), aeskey.strIV));
			}
			return File.ReadAllText(path, Encoding.UTF8);
		}
		catch
		{
			return "";
		}
	}

	public static string DataEnDes(byte[] data, bool enDes = true)
	{
		if (data == null)
		{
			return "";
		}
		string result = "";
		// Both directions decode the resulting bytes as UTF-8, and null input gives an empty
		// string.
		if (enDes)
		{
			result = Encoding.UTF8.GetString(AssetBundleDes.AESEncrypt(data, aeskey.strIV));
		}
		else
		{
			result = Encoding.UTF8.GetString(AssetBundleDes.AESDecrypt(data, aeskey.strIV));
		}
		return result;
	}

	public static string TextEnDes(string cont, bool enDes = true)
	{
		if (!cont.IsValid())
		{
			return "";
		}
		byte[] array = null;
		if (enDes)
		{
			array = AssetBundleDes.AESEncrypt(Encoding.UTF8.GetBytes(cont), aeskey.strIV);
		}
		else
		{
			array = AssetBundleDes.AESDecrypt(Encoding.UTF8.GetBytes(cont), aeskey.strIV);
		}
		string result = Encoding.UTF8.GetString(array);
		array = null;
		return result;
	}

	public static void DesEnFile(string path)
	{
		if (File.Exists(path))
		{
			// The whole content is read before the delete, so the encrypted bytes replace it at
			// the same path; a missing file is left alone.
			byte[] array = File.ReadAllBytes(path);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			File.WriteAllBytes(path, AssetBundleDes.Encrypt(array, deskey));
			array = null;
		}
	}

	public static byte[] DesDeFile(string path)
	{
		if (!File.Exists(path))
		{
			return null;
		}
		return AssetBundleDes.Decrypt(File.ReadAllBytes(path), deskey);
	}

	public static byte[] DesDeFile(byte[] data)
	{
		if (data == null)
		{
			return null;
		}
		return AssetBundleDes.Decrypt(data, deskey);
	}

	public static string GetMD5HashFromFile(string fileName)
	{
		try
		{
			FileStream fileStream = new FileStream(fileName, FileMode.Open);
			byte[] array = new MD5CryptoServiceProvider().ComputeHash(fileStream);
			fileStream.Close();
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < array.Length; i++)
			{
				// Each byte becomes two uppercase hex digits, so the 16-byte MD5 gives a
				// 32-character string.
				stringBuilder.Append(array[i].ToString("X2"));
			}
			fileStream = null;
			return stringBuilder.ToString();
		}
		catch (Exception ex)
		{
			throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
		}
	}

	/// <summary>
	/// Returns true when v0 is at least v1. Dot-separated parts are compared as floats and missing
	/// parts count as 0, and a pos of 0 or more limits the comparison to parts up to that index.
	/// Example: "1.2.10" vs "1.2.9" reaches 10 &gt; 9 and returns true, and "1.2" vs "1.2.0" ends
	/// equal and also returns true.
	/// </summary>
	public static bool CompareVersion(string v0, string v1, int pos = -1)
	{
		bool flag = v0.IsValid();
		bool flag2 = v1.IsValid();
		// Both empty, or only v1 empty, returns true; only v0 empty returns false.
		if ((!flag && !flag2) || (flag && !flag2))
		{
			return true;
		}
		if (!flag && flag2)
		{
			return false;
		}
		string[] array = v0.Split(new char[1]
		{
			'.'
		}, StringSplitOptions.RemoveEmptyEntries);
		string[] array2 = v1.Split(new char[1]
		{
			'.'
		}, StringSplitOptions.RemoveEmptyEntries);
		string[] array3 = (array.Length <= array2.Length) ? array2 : array;
		for (int i = 0; i < array3.Length; i++)
		{
			float num = 0f;
			float num2 = 0f;
			if (array.Length > i)
			{
				num = array[i].ToFloatSafe();
			}
			if (array2.Length > i)
			{
				num2 = array2[i].ToFloatSafe();
			}
			if (pos > -1)
			{
				if (i > pos)
				{
					// With pos 1, "1.2.0" vs "1.2.5" reaches index 2 here and returns true without
					// comparing 0 and 5.
					return true;
				}
				if (num != num2)
				{
					return num > num2;
				}
			}
			else if (num != num2)
			{
				return num > num2;
			}
		}
		return true;
	}
}
