// Stand-in for UnityEngine.Android's Permission and UnityEngine's Java bridge (AndroidJavaObject,
// AndroidJavaClass, AndroidJavaRunnable), written from the callers in src/. The device has granted
// every permission, the camera unless UnityStub.Device.CameraGranted is off. There is no Java VM: a Java call is logged and answers the default value.
using System.Linq;

namespace UnityEngine.Android
{
    public static class Permission
    {
        public const string Camera = "android.permission.CAMERA";
        public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";

        public static bool HasUserAuthorizedPermission(string permission) => permission != Camera || UnityStub.Device.CameraGranted;

        public static void RequestUserPermission(string permission)
            => Debug.Log((HasUserAuthorizedPermission(permission) ? "Permission granted: " : "Permission denied: ") + permission);
    }
}

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Log("new", args);
        }

        public void Call(string methodName, params object[] args) => Log(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            Log(methodName, args);
            return default;
        }

        public T Get<T>(string fieldName)
        {
            Log(fieldName, null);
            return default;
        }

        public T GetStatic<T>(string fieldName)
        {
            Log(fieldName, null);
            return default;
        }

        void Log(string member, object[] args)
        {
            string list = args == null ? "" : "(" + string.Join(", ", args.Select(a => a?.ToString() ?? "null")) + ")";
            Debug.Log("Java " + className + "." + member + list + ": no Java VM");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
