/*
 * Registers the pt_diy3d screen key; enable and disable defer to UI_CustomDesign.
 */
using UnityEngine;
using UnityEngine.UI;

public class PT_Diy3d : UI_CustomDesign
{
    public const string UIName = "pt_diy3d";

    protected override void OnEnable()
    {
        base.OnEnable();
    }
    protected override void OnDisable()
    {
        base.OnDisable();
    }
}
