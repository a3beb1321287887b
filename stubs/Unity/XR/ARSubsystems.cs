// Stand-in for UnityEngine.XR.ARSubsystems (trackable types, CPU camera images) and UnityEngine.XR's
// input subsystem, written from the callers in src/.
using System;

namespace UnityEngine.XR.ARSubsystems
{
    [Flags]
    public enum TrackableType
    {
        None = 0,
        PlaneWithinPolygon = 1,
        PlaneWithinBounds = 2,
        PlaneWithinInfinity = 4,
        PlaneEstimated = 8,
        Planes = 15,
        FeaturePoint = 16,
        All = 31
    }

    public enum CameraImageTransformation { None = 0, MirrorX = 1, MirrorY = 2 }

    public struct XRCameraImageConversionParams
    {
        internal int width, height;
        public TextureFormat outputFormat;
        public CameraImageTransformation transformation;

        public XRCameraImageConversionParams(XRCameraImage image, TextureFormat format, CameraImageTransformation transformation)
        {
            width = image.width;
            height = image.height;
            outputFormat = format;
            this.transformation = transformation;
        }
    }

    // A CPU copy of one camera frame. The stand-in camera sees nothing, so a frame is blank.
    public struct XRCameraImage : IDisposable
    {
        public int width { get; }
        public int height { get; }

        // Writes the (blank) frame into the buffer, 4 bytes a pixel (the RGBA32 that src asks for).
        public unsafe void Convert(XRCameraImageConversionParams conversionParams, IntPtr destinationBuffer, int bufferLength)
        {
            int size = conversionParams.width * conversionParams.height * 4;
            if (destinationBuffer == IntPtr.Zero || bufferLength < size)
                throw new ArgumentException("Conversion buffer too small", nameof(bufferLength));
            new Span<byte>((void*)destinationBuffer, size).Clear();
        }

        public void Dispose() { }
    }
}

namespace UnityEngine.XR
{
    public class XRInputSubsystem
    {
        public bool running { get; private set; }
        public void Start() => running = true;
        public void Stop() => running = false;
    }
}
