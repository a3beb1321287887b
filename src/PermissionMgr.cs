/*
 * Checks and requests the Android runtime permissions for camera, external storage write and
 * external storage read. Check reports whether all three are granted, and SetPermission requests
 * each missing one and then runs its callback in the same call. Check_A, Check_B and Check_C form
 * a chain in the order write, camera, read. Each step continues at once when its permission is
 * granted; otherwise a coroutine waits the given seconds, asks, waits one frame and then
 * continues. The final action runs at the end of the chain whether or not the user granted the
 * requests.
 */
using UnityEngine;
using UnityEngine.Android;
using System.Collections;

public class PermissionMgr : X_SingletonMonoBehaviour<PermissionMgr>
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public bool Check()
    {
        bool result = true;
        if (!Permission.HasUserAuthorizedPermission(Permission.Camera) ||
            !Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite) ||
            !Permission.HasUserAuthorizedPermission(Permission.ExternalStorageRead))
        {
            result = false;
        }
        return result;
    }

    public void SetPermission(System.Action action)
    {
        if (!Permission.HasUserAuthorizedPermission(Permission.Camera))
        {
            Permission.RequestUserPermission(Permission.Camera);
        }

        if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite))
        {
            Permission.RequestUserPermission(Permission.ExternalStorageWrite);
        }

        if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageRead))
        {
            Permission.RequestUserPermission(Permission.ExternalStorageRead);
        }

        // The requests are not awaited, so action runs before the user answers any dialog.
        if (action != null) action.Invoke();
    }


    public void Check_A(float time,System.Action action)
    {
        if (CheckWrite())
        {
            Check_B(time, action);
        }
        else
        {
            // The continuation runs after the request coroutine, even if write access is still
            // refused.
            SetPermissionWrite(time, () => Check_B(time, action));
        }
    }

    public void Check_B(float time, System.Action action)
    {
        if (CheckCamera())
        {
            Check_C(time, action);
        }
        else
        {
            SetPermissionCamera(time, () => Check_C(time, action));
        }
    }

    public void Check_C(float time, System.Action action)
    {
        if (CheckRead())
        {
            if (action != null)
            {
                action.Invoke();
            }
        }
        else
        {
            // Here action itself is the continuation, so it runs after the read request whatever
            // the outcome.
            SetPermissionRead(time, action);
        }
    }


    public bool CheckCamera()
    {
        bool result = true;
        if (!Permission.HasUserAuthorizedPermission(Permission.Camera))
        {
            result = false;
        }
        return result;
    }

    public bool CheckWrite()
    {
        bool result = true;
        if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite))
        {
            result = false;
        }
        return result;
    }

    public bool CheckRead()
    {
        bool result = true;
        if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageRead))
        {
            result = false;
        }
        return result;
    }


    public void SetPermissionCamera(float time, System.Action action = null)
    {
        StartCoroutine(SetPermissionCameraIE(time,action));
    }

    IEnumerator SetPermissionCameraIE(float time, System.Action action)
    {
        // The delay comes before the request, and one more frame passes after the request before
        // action runs.
        yield return new WaitForSeconds(time);
        if (!Permission.HasUserAuthorizedPermission(Permission.Camera))
        {
            Permission.RequestUserPermission(Permission.Camera);
        }
        yield return null;

        action?.Invoke();

        StopCoroutine(SetPermissionCameraIE(time, action));
    }

    public void SetPermissionWrite(float time, System.Action action = null)
    {
        StartCoroutine(SetPermissionWriteIE(time, action));
    }

    IEnumerator SetPermissionWriteIE(float time, System.Action action)
    {
        yield return new WaitForSeconds(time);
        if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite))
        {
            Permission.RequestUserPermission(Permission.ExternalStorageWrite);
        }
        yield return null;
        action?.Invoke();
        StopCoroutine(SetPermissionCameraIE(time, action));
    }

    public void SetPermissionRead(float time, System.Action action = null)
    {
        StartCoroutine(SetPermissionReadIE(time, action));
    }

    IEnumerator SetPermissionReadIE(float time, System.Action action)
    {
        yield return new WaitForSeconds(time);
        if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageRead))
        {
            Permission.RequestUserPermission(Permission.ExternalStorageRead);
        }
        yield return null;
        action?.Invoke();
        StopCoroutine(SetPermissionCameraIE(time, action));
    }
}
