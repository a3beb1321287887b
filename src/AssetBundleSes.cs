/// <summary>
/// The downloaded-bundle cipher, with the member its caller uses. This build does not decrypt: it
/// hands the bytes back unchanged, and the bundles it reads are plain.
/// </summary>
public class AssetBundleSes
{
    public static byte[] Decrypt(byte[] data)
    {
        return data;
    }
}
