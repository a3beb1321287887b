/// <summary>
/// The bundle and text cipher, with the members its callers use. This build does not decrypt or
/// encrypt: every method hands the bytes back unchanged, and the bundles it reads are plain.
/// </summary>
public class AssetBundleDes
{
    public class keyDes
    {
        public string strKey;
        public string strIV;

        public keyDes(string key, string iv)
        {
            strKey = key;
            strIV = iv;
        }
    }

    public static byte[] AESEncrypt(byte[] data, string iv)
    {
        return data;
    }

    public static byte[] AESDecrypt(byte[] data, string iv)
    {
        return data;
    }

    public static byte[] Encrypt(byte[] data, keyDes key)
    {
        return data;
    }

    public static byte[] Decrypt(byte[] data, keyDes key)
    {
        return data;
    }
}
