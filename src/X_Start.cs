/*
 * When the object starts, loads the scene named Main additively in the background and lets it
 * activate once loading reaches its ready point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// 项目用
/// </summary>
public class X_Start : X_SingletonMonoBehaviour<X_Main>
{
    string MainName = "Main";
    public override void Awake()
    {
        base.Awake();
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadScene());
    }
    IEnumerator LoadScene()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(MainName, LoadSceneMode.Additive);
        // While activation is held, Unity's reported progress stops at 0.9, so the loop maps 0.9
        // to 1 and then allows activation to finish the load.
        async.allowSceneActivation = false;
        float p = 0f;
        while (!async.isDone)
        {
            if (async.progress < 0.9f)
            {
                p = async.progress;
            }
            else
            {
                p = 1f;
            }
            if (p >= 0.9){
                async.allowSceneActivation = true;
            }
            yield return null;
        }
        StopCoroutine(LoadScene());
    }
}
