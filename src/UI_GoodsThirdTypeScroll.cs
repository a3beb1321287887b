/*
 * Fills a container with category buttons for the given category ids, led by a "全部" entry. Init
 * clears the old children, clones the hidden template prefab once per entry, labels each clone,
 * hands it its category (null for "全部") and calls SetOn(false) on the first clone.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_GoodsThirdTypeScroll : MonoBehaviour {

	public RectTransform cont;
	public GameObject prefab;

	List<model_category> list;
	void Start() {
        prefab.SetActive(false);
        
    }

    public void Init(List<int> _list)
    {
        list = new List<model_category>();
        // A null placeholder at index 0 stands for the "全部" entry.
        list.Add(null);
        list.AddRange(X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetCategoryByIds(_list));
        cont.DestroyChildren();
        for (int i = 0; i < list.Count; i++)
        {
            GameObject item = UnityEngine.Object.Instantiate(prefab, cont) as GameObject;
            if (list[i] != null)
            {
                item.GetComponent<TextLength>().Init(list[i].category_name);
            }
            else
            {
                item.GetComponent<TextLength>().Init("全部");

            }
            item.GetComponent<Item_GoodsThirdType>().Init(list[i]);
            item.SetActive(true);
            if (i == 0)
            {
                item.GetComponent<Item_GoodsThirdType>().SetOn(false);
            }
        }
    }
}
