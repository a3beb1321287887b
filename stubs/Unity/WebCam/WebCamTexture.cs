// Stand-in for UnityEngine's WebCamTexture and WebCamDevice, written from the callers in src/. The
// device has one back-facing camera; its frames are blank images of the requested size.
namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Camera 0", isFrontFacing = false } };

        public bool isPlaying { get; private set; }

        // An empty name means the first camera.
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            name = string.IsNullOrEmpty(deviceName) ? devices[0].name : deviceName;
            width = requestedWidth;
            height = requestedHeight;
        }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }
}
