/*
 * Declares native iOS functions imported from the app binary ("__Internal"). The two public
 * getters shown return fixed values: the "IOS-" prefix and a 44-point status bar height.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class IosTool
{
    [DllImport("__Internal")]
    private static extern string GetIphoneADID();

    [DllImport("__Internal")]
    private static extern float _iosGetStatusHeight();

    public static string GetetDeviceUUID()
    {
        var result = "IOS-";
        return result;
    }

    public static float GetCurrStatusBarHeight()
    {
        return 44f;
    }
}
