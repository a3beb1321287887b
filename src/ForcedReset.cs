using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof(GUITexture))]
public class ForcedReset : MonoBehaviour
{
    /// <summary>
    /// Only the frame the ResetObject button goes down triggers a reload of the current scene by
    /// name.
    /// </summary>
    private void Update()
    {
        //if we have forced a reset ...
        if (CrossPlatformInputManager.GetButtonDown("ResetObject"))
        {
            //... reload the scene
            Application.LoadLevelAsync(Application.loadedLevelName);
        }
    }
}
