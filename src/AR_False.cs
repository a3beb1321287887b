/*
 * Controls the non-AR view: it starts the camera's SimpleMouseScrollWheel and shows, hides or
 * briefly flashes the fixPos marker.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using System;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using UnityEngine.XR.ARSubsystems;

public class AR_False : MonoBehaviour
{
    public Camera cam;
    public Transform goodsPoolT;
    public Transform arRgT;
    public Light arlight;
    public GameObject fixPos;
    void Start()
    {
        GetSmsw().DoStart(true, true, true);
    }

    public SimpleMouseScrollWheel GetSmsw()
    {
        return cam.GetComponent<SimpleMouseScrollWheel>();
    }

    private void OnEnable()
    {

    }

    bool _isShowGlow;

    public void SH_FixPos(bool b)
    {
        fixPos.SetActive(b);
    }

    /// <summary>
    /// With t = 2 the marker shows for 2 seconds, fades over 1.2 seconds and hides at about 3.2
    /// seconds; the method is async void, so callers cannot await it.
    /// </summary>
    public async void ShowPlaneCenterTime(float t )
    {
        fixPos.SetActive(true);

        SpriteRenderer[] srs = fixPos.GetComponentsInChildren<SpriteRenderer>();

        await new WaitForSeconds(t);

        for (int i = 0; i < srs.Length; i++)
        {
            srs[i].DOFade(0, 1.2f);
        }

        await new WaitForSeconds(1.2f);
        for (int i = 0; i < srs.Length; i++)
        {
            // Alpha is reset to full before hiding, so the next showing starts opaque.
            srs[i].DOFade(1, 0);
        }
        fixPos.SetActive(false);
    }
}
