/*
 * Copies each AR camera frame into one static RGBA32 texture that other code can read. The handler
 * is attached to frameReceived in OnEnable and detached in OnDisable. Each frame is converted
 * straight into the texture's raw buffer and then uploaded.
 */
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine.XR.ARSubsystems;

public class AR_CameraImage : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The ARCameraManager which will produce frame events.")]
    ARCameraManager m_CameraManager;

    /// <summary>
    /// Static, so every instance writes to the same texture.
    /// </summary>
    public static Texture2D m_Texture;

    public ARCameraManager cameraManager
    {
        get { return m_CameraManager; }
        set { m_CameraManager = value; }
    }

    void OnEnable()
    {
        if (m_CameraManager != null)
        {
            m_CameraManager.frameReceived += OnCameraFrameReceived;
        }
    }

    void OnDisable()
    {
        if (m_CameraManager != null)
        {
            m_CameraManager.frameReceived -= OnCameraFrameReceived;
        }
    }

    unsafe void OnCameraFrameReceived(ARCameraFrameEventArgs eventArgs)
    {
        if (!cameraManager.TryGetLatestImage(out XRCameraImage image))
        {
            return;
        }

        var format = TextureFormat.RGBA32;

        // Reallocated only when the frame size changes; a 1920x1080 frame needs 1920*1080*4 =
        // 8,294,400 bytes.
        if (m_Texture == null || m_Texture.width != image.width || m_Texture.height != image.height)
        {
            m_Texture = new Texture2D(image.width, image.height, format, false);
        }

        var conversionParams = new XRCameraImageConversionParams(image, format, CameraImageTransformation.MirrorX);

        var rawTextureData = m_Texture.GetRawTextureData<byte>();

        try
        {
            image.Convert(conversionParams, new System.IntPtr(rawTextureData.GetUnsafePtr()), rawTextureData.Length);
        }
        finally
        {
            // Disposing in finally releases the native image even if Convert throws.
            image.Dispose();
        }

        m_Texture.Apply();
    }
}
