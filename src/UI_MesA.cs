/*
 * Rebuilds the children of mesP as one clone of the mesObj template per string, passing each
 * string to the clone's TextLength.Init.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 提示窗下提示文字长度自动生成
/// </summary>
public class UI_MesA : MonoBehaviour {
    public GameObject mesObj;
    public Transform mesP;
    List<string> list;

    void Start () {

		
	}
    //生成文字结构
    public void Init(List<string> _list) {
        list = _list;
        // A null list leaves the current children untouched; an empty list clears them and adds
        // none.
        if (list == null) return;

        GameObjectEx.DestroyChildren(mesP);

        for (int i = 0; i < list.Count; i++)
        {
            GameObject _go = GameObject.Instantiate(mesObj, mesP);
            _go.GetComponent<TextLength>().Init(list[i]);

            // Each clone is activated explicitly, so the template itself can be kept inactive.
            _go.SetActive(true);
        }
    }
}
