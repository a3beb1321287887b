/*
 * Handles the back key: Escape on Android, or LeftArrow on any platform, runs OnBack and then asks
 * X_UIEnterMgr to undo, and Home on Android returns to the desktop. Also holds the X_UnRe entries
 * that register themselves through Add and Remove.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UndoMgr : X_SingletonMonoBehaviour<UndoMgr>
{
    public static bool canBack = true;
    List<X_UnRe> unRe = new List<X_UnRe>();

    float timeHome;
    bool isExiting;
    private void Start()
    {
    }

	/// <summary>
	/// 添加返回键事件
	/// </summary>
	/// <param name="x_UnRe"></param>
    public void Add(X_UnRe x_UnRe)
    {
        unRe.Add(x_UnRe);
    }

    public void Remove(X_UnRe x_UnRe)
    {
        unRe.Remove(x_UnRe);
    }

    void Undo()
    {
    }

    public void AddChild(Action _action, long id)
    {
        // A missing id makes Find return null, and this call then throws a NullReferenceException.
        // The child is attached only to the entry, not added to the list.
        unRe.Find(a => a.id == id).AddChild(new X_UnRe(_action));
    }

    private void Update()
    {
        //电脑 返回
        if ((Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
            || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            if (canBack)
            {
                OnBack();
                // OnBack runs before this check, so the exit prompt reacts to every press, while
                // Undo runs at most once per 0.5 seconds.
                if (Time.time - timeHome < 0.5f)
                    return;
                timeHome = Time.time;
                X_Singleton<X_UIEnterMgr>.Instance.Undo();
                return;
            }
        }
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Home))
        {
            AndroidConnect.ReturnDesktop();
        }
    }
	
	//返回
    void OnBack()
    {
        if (X_Singleton<X_UIEnterMgr>.Instance.x_ICommands.Count<=1)//退出应用
        {
            // With one or no commands left, the first press shows a prompt asking for another
            // press. isExiting stays true until the prompt's fade-out completes, and a second
            // press before then returns to the desktop.
            if (!isExiting)
            {
                isExiting = true;
                X_SingletonMonoBehaviour<MesMgr>.Instance.CreateC("再按一次返回键回到桌面", 1.2f, (MessageC mc) =>
                 {
                     mc.Panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(mc.Panel.GetComponent<RectTransform>().anchoredPosition.x, -200f);
                     mc.Panel.SetActive(true);
                     mc.Panel.GetComponent<RectTransform>().DOAnchorPosY(200f, 0.34f, true).SetEase(Ease.OutQuart);
                 }, (MessageC mc) =>
                 {
                     mc.Panel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
                     {
                         mc.Close();
                         isExiting = false;
                     });
                 });
            }
            else
            {
                AndroidConnect.ReturnDesktop();
            }           
        }
    }
}
