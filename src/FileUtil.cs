/*
 * Loads image files from disk into textures or sprites, reads whole files as bytes, and writes
 * byte arrays such as PNG data to disk, creating the target directory when it is missing.
 * SaveTexture copies a texture, encodes it as PNG and passes the data to FileSavePngFile.
 */
using System;
using System.IO;
using UnityEngine;
public class FileUtil
{
    /// 读取纹理
    public static Texture2D ReadTexutre(string filepath)
    {
        if (!File.Exists(filepath))
        {
            Debug.LogError("文件名不存在！" + filepath);
            return null;
        }
        // LoadImage resizes the texture to the decoded image's dimensions, so the result is not
        // limited to 128x128.
        Texture2D tex = new Texture2D(128, 128, TextureFormat.RGBA32, true);
        using (FileStream file = File.OpenRead(filepath))
        {
            byte[] imgData = new byte[file.Length];
            file.Read(imgData, 0, imgData.Length);
            file.Dispose();
            file.Close();
            tex.LoadImage(imgData);
            imgData = null;
        }
        return tex;
    }

	
	/// 读取纹理
	public static void ReadTexutre(ref Texture2D tex, string filepath)
	{
		if ( !File.Exists( filepath ) )
		{
			Debug.LogError( "文件名不存在！" + filepath );
			return;
		}
		// A missing file leaves the caller's tex unchanged; otherwise tex is replaced by a new
		// texture.
		tex = new Texture2D( 128, 128, TextureFormat.RGBA32, true );
		using ( FileStream file = File.OpenRead( filepath ) )
		{
			byte[] imgData = new byte[file.Length];
			file.Read( imgData, 0, imgData.Length );
			file.Dispose();
			file.Close();
			tex.LoadImage( imgData );
			imgData = null;
		}
	}

	/// <summary>
	/// 保存行纹理
	/// </summary>
	/// <param name="bytes"></param>
	/// <param name="filepath"></param>
	/// <param name="filepre"></param>
	public static bool FileSavePngFile(byte[] bytes, string filepath, string filepre = "", Action<string> callback = null)
	{
		try
		{
			string path = filepath;
			string name = Path.GetFileName(filepath);
			string pathNoFile = Path.GetDirectoryName(filepath);
			// The prefix goes in front of the file name: path a/b.png with prefix s_ writes
			// a/s_b.png.
			if (filepre.IsValid())
			{
				path = pathNoFile + "/" + filepre + name;
			}
			if (Directory.Exists(pathNoFile))
			{
				File.WriteAllBytes(path, bytes);
			}
			else
			{
				Directory.CreateDirectory(pathNoFile);
				File.WriteAllBytes(path, bytes);
			}
			// callback receives the path actually written. An exception thrown by the callback is
			// caught below too, so the method then returns false even though the file was saved.
			if (callback != null)
			{
				callback(path);

			}
			return true;
		}
		catch (Exception)
		{
			Debug.LogError("文件名出错,保存失败");
			bytes = null;
			return false;
		}
	}
	public static void SaveAssetBundle(string path, string name, byte[] byteArr, int lenth)
	{
	}
	/// 读取图片
	public static Sprite ReadSprite(string path)
    {
        // Unlike ReadTexutre, this has no existence check, so a missing path throws. The sprite
        // covers the whole texture and has a centred pivot.
        FileStream file = File.OpenRead(path);
        byte[] imgData = new byte[file.Length];
        file.Read(imgData, 0, imgData.Length);
        file.Dispose();
        file.Close();
        Texture2D tex = new Texture2D(0, 0);
        tex.LoadImage(imgData);
        Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        tex = null;
        return spr;
    }
    /// 保存标识图
    public static void SaveTexture(Texture2D savedTexture, string path)
    {
        // GetPixels requires savedTexture to be readable. What gets encoded is the ARGB32 copy
        // without mipmaps, and the result of the save is not passed back to the caller.
        var tex = new Texture2D(savedTexture.width, savedTexture.height, TextureFormat.ARGB32, false);
        tex.SetPixels(0, 0, savedTexture.width, savedTexture.height, savedTexture.GetPixels());
        tex.Apply();
        FileSavePngFile(tex.EncodeToPNG(), path);
    }
    public static byte[] ReadByte(string logo)
    {
        FileStream file = File.OpenRead(logo);
        byte[] dataByte = new byte[file.Length];
        file.Read(dataByte, 0, dataByte.Length);
        file.Dispose();
        file.Close();
        return dataByte;
        
    }
}
