/*
 * Runs a splash screen with a loading bar, a skip button and a slideshow of images. Start reads
 * the canvas width, and ResetSize fits each image to its frame and moves the first one into panel.
 * LoadingSplash then clones the remaining imgPanel children into panel one screen width apart,
 * sliding panel left after each pause. Updating drives the bar toward a target through a single
 * coroutine. LoadedSplash marks loading as done and enables skipping, and SplashClose fades the
 * splash out and clears panel. The slideshow closes the splash itself only if LoadedSplash ran
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Threading.Tasks;

public class UISplash : X_SingletonMonoBehaviour<UISplash> {
    [SerializeField]
    GameObject Splash;
    //画面
    [SerializeField]
    Transform panel;
    //设计
    [SerializeField]
    Transform imgPanel;
    //更新条
    [SerializeField]
    Scrollbar updateS;
    [SerializeField]
    Button skipB;
    [SerializeField]
    Text skipBT;

    bool loaded = false;
    //插图播放时长
    float waitShowPlaneTime = 1.8f;
    //插图移动速度
    float movePlaneTime = 0.67f;

    float screenW = 1080;
    bool isResize = false;

    #region Awake, Start
    //=============================================================
    public override void Awake() {
        base.Awake();
        //画布隐藏
        if (imgPanel != null && imgPanel.GetComponent<CanvasGroup>()) {
            // Kept faint until ResetSize has resized the images and fades it back to 1.
            imgPanel.GetComponent<CanvasGroup>().alpha = 0.2f;
        }
    }

    public async void Start() {
        //画面高度  得有父物体才有正确的尺寸 坑
        if (GetComponentInParent<Canvas>()) {
            // Each slide is placed and moved by this width, which stays 1080 when no parent canvas
            // is found.
            screenW = GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect.width;
        }
        //尺寸设置
        ResetSize();
        //播放
        await new WaitForSeconds(1f);
    }

    private void OnEnable() {
    }
    //=============================================================
    private void OnDisable() {
        skipB.onClick.RemoveAllListeners();
    }
    #endregion

    float currF;
    float targetF;
    bool isLerp;

    //更新条
    public void Updating(float f) {
        targetF = f;
        // isLerp keeps a single LerpFloat running, so later calls only move targetF.
        if (!isLerp) {
            StartCoroutine(LerpFloat());
        }
    }
    IEnumerator LerpFloat() {
        isLerp = true;
        if (!updateS || !updateS.gameObject)
            yield break;
        updateS.size = 0;
        if (!updateS.gameObject.activeInHierarchy)
            updateS.gameObject.SetActive(true);
        while (true) {
            if (currF < targetF) {
                // Steps by 0.04 every 0.005 s and clamps at the target: going from 0 to 0.5 takes
                // twelve steps of 0.04 to reach 0.48, then one step to 0.5. A lower target leaves
                // the bar where it is.
                currF = currF + 0.04f > targetF ? targetF : currF + 0.04f;
                updateS.size = currF;
            } else if (currF > 0.99999f) {
                Updated();
            }
            yield return new WaitForSeconds(0.005f);
        }
    }
    void Updated() {
        if (updateS && updateS.gameObject && updateS.gameObject.activeInHierarchy) {
            updateS.gameObject.SetActive(false);
            StopCoroutine("LerpFloat");
        }
    }

    /// <summary>
    /// loaded成功
    /// </summary>
    public async void LoadedSplash(float t = 0) {
        // With loaded set, LoadingSplash closes the splash after its last slide.
        loaded = true;
        //期盼显示时间
        await new WaitForSeconds(t);
        //跳过
        if (skipB) {
            skipB.gameObject.SetActive(true);
            skipB.onClick.AddListener(() => {
                SplashClose(0.3f);
            });
        }
    }

    public void CloseSplash(float t = 0.3f) {
        SplashClose(t);
    }

    bool SplashClosing = false;
    //关闭启动画面接口 sumitor 结束按钮调用
    void SplashClose(float t = 0.16f) {
        if (SplashClosing) {
            return;
        }
        SplashClosing = true;

        if (Splash) {
            if (Splash.GetComponent<CanvasGroup>()) {
                // Fades the CanvasGroup alpha to 0 over t. Only after the fade ends are Splash
                // hidden and the slide clones in panel destroyed.
                DOTween.To(() => { return Splash.GetComponent<CanvasGroup>().alpha; }, x => Splash.GetComponent<CanvasGroup>().alpha = x, 0f, t).OnComplete(() => {
                    Splash.SetActive(false);
                    panel.DestroyChildren();
                });
            } else {
                Splash.SetActive(false);
                panel.DestroyChildren();
            }
        }

        SplashClosing = false;
    }

    /// <summary>
    /// loading播放逻辑
    /// </summary>
    public async void LoadingSplash(float t = 0) {
        //期盼显示时间
        await new WaitForSeconds(t);

        //中图集播放
        if (imgPanel) {
            if(skipBT != null)
                skipBT.text = "跳过 " + (imgPanel.childCount + 1);
            for (int i = 0; i < imgPanel.childCount; i++) {
                // Clone i is placed at (i + 1) × screenW, and panel moves left by screenW after
                // each pause, so clone i comes into view next. With screenW 1080, clone 0 sits at
                // 1080 and shows once panel reaches -1080.
                var imgC = Instantiate(imgPanel.GetChild(i), panel);
                //设置位置
                imgC.GetComponent<RectTransform>().anchoredPosition = new Vector2((i + 1) * screenW, 0);
                //显示
                imgC.gameObject.SetActive(true);
                //播放时长
                await new WaitForSeconds(waitShowPlaneTime);
                //跳过
                if (skipBT != null)
                    skipBT.text = "跳过 " + (imgPanel.childCount - i);
                //移动
                await MoveWindowAsync(null, false, movePlaneTime, false);
                if (imgPanel == null)
                    break;
            }   //window end
            //播放时长
            await new WaitForSeconds(waitShowPlaneTime);
        }

        //加载成功
        if (loaded) {
            SplashClose(0.3f);
        }
    }

    private async Task MoveWindowAsync(Action action, bool leftRight, float time, bool correct) {
        var v = panel.localPosition.x + (leftRight ? screenW : -screenW);
        // Snapping is on. With correct set, panel is returned to x 0 when the move finishes.
        panel.DOLocalMoveX(v, time, true).SetEase(Ease.OutCubic).OnComplete(() => {
            if (correct) {
                panel.localPosition = Vector2.zero;
            }
            action?.Invoke();
        });
        // Waits just past the tween time so the slideshow loop does not start the next slide
        // mid-move.
        await Task.Delay(TimeSpan.FromSeconds(time + 0.01f));
    }

    /// <summary>
    /// 校验当前页面面积的
    /// </summary>
    public async void ResetSize() {
        // isResize lets the resize run only once.
        if (imgPanel && !isResize) {
            isResize = true;
            if (imgPanel.GetComponent<CanvasGroup>()) {
                imgPanel.GetComponent<CanvasGroup>().DOFade(1, 0.2f);
            }
            //计算图片大小
            await new WaitForSeconds(0.01f);
            for (int i = 0; i < imgPanel.childCount; i++) {
                if (i == 0) {
                    // Only the first image, the one on screen, is animated to its size; the rest
                    // are set at once.
                    SetSize(imgPanel.GetChild(i).GetChild(0), true);
                } else {
                    SetSize(imgPanel.GetChild(i).GetChild(0), false);
                }
            }
            if (imgPanel.childCount > 0) {
                //设置车窗尺寸
                imgPanel.GetChild(0).parent = panel;
            }
        }
    }

    //由图片尺寸确定父物体尺寸
    void SetSize(Transform rawImg, bool ease = false) {
        Vector2 vimg = rawImg.GetComponent<RectTransform>().rect.size;
        Vector2 vpanel = rawImg.parent.GetComponent<RectTransform>().rect.size;

        // Scales the image to cover its parent while keeping its aspect ratio. A 400×200 image in
        // a 100×100 parent has ratios 4 and 2, so it is scaled by 100/200 to 200×100, filling the
        // height and overflowing the width.
        Vector2 v = vimg.x / vpanel.x > vimg.y / vpanel.y ? vimg * vpanel.y / vimg.y : vimg * vpanel.x / vimg.x;
        if (ease) {
            rawImg.GetComponent<RectTransform>().DOSizeDelta(v, 0.2f, true);
        } else {
            rawImg.GetComponent<RectTransform>().sizeDelta = v;
        }
    }
}
