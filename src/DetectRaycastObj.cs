/*
 * Highlights whatever floor or wall surface is under the mouse by pulsing the emission colour of
 * its renderer. Each frame, Update casts a ray from the 3D or 2D camera while a floor or wall
 * texture is being placed, and passes any hit to SetHitObj. SetHitObj restarts the pulse coroutine
 * only when the hit object changes. ClearHit stops the pulse and resets emission once nothing is
 * hovered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DetectRaycastObj : MonoBehaviour
{
    private GameObject lastObj;
    private Renderer target;
    private Coroutine fallRoutine;
    #region 鼠标点击物体
    private Ray clickRay;
    private RaycastHit hitInfo;
    #endregion

    /// <summary>
    /// Emission rises by 0.02 every 0.05 s from 0 until it passes 0.65, then drops to 0 and starts
    /// again. A value of 0.64 steps to about 0.66 and is applied; the next tick sees it out of
    /// range, resets it to 0, and applies 0.
    /// </summary>
    public IEnumerator FallInOut()
    {
        float emissionValue = 0f;
        while (true)
        {
            if (emissionValue >= 0f && emissionValue <= 0.65f)
            {
                emissionValue += 0.02f;
            }
            else
            {
                emissionValue = 0f;
            }

            SetSelectMaterial(emissionValue);
            yield return new WaitForSeconds(0.05f);
        }
    }

    public void SetHithLight(Color color)
    {
    }

    public void ConstantOff()
    {
    }

    public void SetSelectMaterial(float value)
    {
        // Reading Renderer.material gives this renderer its own material instance, so the emission
        // change does not affect other objects sharing the material.
        if (target != null && target.material != null)
        {
            target.material.SetColor("_EmissionColor", value * Color.white); //_EmissionColor
        }
    }

    public void SetHitObj(RaycastHit hitinfo)
    {
        // Relies on the hitInfo field that Update's Raycast has just filled. Re-hitting the same
        // object does nothing, so the running pulse is not restarted every frame.
        if (hitInfo.collider != null && lastObj != hitInfo.collider.gameObject)
        {
            lastObj = hitInfo.collider.gameObject;
            // Dims the previous target before target is switched to the new renderer.
            SetSelectMaterial(0f);

            if (fallRoutine != null)
            {
                StopCoroutine(fallRoutine);
            }
            ConstantOff();
            target = hitInfo.collider.gameObject.GetComponent<Renderer>();

            fallRoutine = StartCoroutine(FallInOut());
            SetHithLight(new Color(1f, 0.75f, 0.106f, 1f));
        }
    }

    private void Update()
    {
        bool hovered = false;
        if (Goods.IsResourceFloorTexture)
        {
            if (DrawerMgr.viewMode == ViewMode._3D)
            {
                clickRay = DrawerMgr.Instance.threeDCamera.ScreenPointToRay(Input.mousePosition);
                // The ray is limited to 1500 units and to the layer mask for the current view.
                if (Physics.Raycast(clickRay, out hitInfo, 1500, PublicManager.Instance.layerMaskFloor3d))
                {
                    hovered = true;
                    SetHitObj(hitInfo);
                }
            }
            else
            {
                clickRay = DrawerMgr.Instance.twoDCamera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(clickRay, out hitInfo, 1500, PublicManager.Instance.layerMaskFloor2d))
                {
                    hovered = true;
                    SetHitObj(hitInfo);
                }
            }
        }


        // Wall hits are checked only in the 3D view. If both floor and wall placement are active,
        // a wall hit is handled after the floor hit in the same frame.
        if (Goods.IsResourceWallTexture)
        {
            if (DrawerMgr.viewMode == ViewMode._3D)
            {
                clickRay = DrawerMgr.Instance.threeDCamera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(clickRay, out hitInfo, 1500, PublicManager.Instance.layerMaskWall3d))
                {
                    hovered = true;
                    SetHitObj(hitInfo);
                }
            }
        }

        // Clears only when nothing was hit this frame and something had been highlighted.
        if (!hovered && lastObj != null)
        {
            ClearHit();
        }
    }

    private void ClearHit()
    {
        if (fallRoutine != null)
        {
            StopCoroutine(fallRoutine);
            fallRoutine = null;
        }
        SetSelectMaterial(0f);
        target = null;
        lastObj = null;
    }
}
