/*
 * Shows one copy of a prefab at a time in a viewer and points an orbit camera at it. LoadModelG,
 * LoadModelH and Quit are reached through AssignSys keys that are registered only while this
 * component is enabled. Each load clears the container, sets up the directional light,
 * instantiates the prefab under the container, and writes the SimpleMouseScrollWheel fields:
 * distance and max distance in both modes, plus target height in G mode. Those values come from
 * the model's MeshRenderer bounds or BoxCollider size. Quit destroys the current model and
 * asynchronously unloads the scene at the last index of the scene list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// 资源展示界面
/// </summary>
public class ResourceViewerMgr : X_SingletonMonoBehaviour<ResourceViewerMgr>
{
    public GameObject view;
    public Camera resourceCamera;
    public Transform cameraTarget;
    public Transform container;
    public Light DirectionalLight;
    public GameObject ShowD;
    public Material sky;

    private GameObject resourceGo;//模型
    private float goodStartDis = 1.8f;//货品开场镜头距离
    private float goodStartHeightDis = 0.1f;//镜头高度
    private float goodsAddLength = 2;//添加距离  GoodmodelAddLength
    private float goodHeightAdd = -0.22f;//修个目标点高度
    private float lightGoodsHeightAdd = 0.3f;//光敏货品的额外高度
    private float lightGoodsHeightClamb = 0.02f;
    private float goodMaxDis = 10f;//最大镜头距离   
    private float houseDis = 14f;//家装
    private float houseMaxDis = 20f;//最大镜头距离   
    /// <summary>
    /// Light intensities that LoadModelG and LoadModelH apply to DirectionalLight.
    /// </summary>
    private float goodsLightInte = 1;
    private float houseLightInte = 1;
    private int goodsLayer = 26;
    /// <summary>
    /// True until the first load, so DoSms runs the camera's full DoStart only once.
    /// </summary>
    private bool isStart = true;



    void Start()
    {

    }
    void OnEnable()
    {
        // Handlers are added on enable and removed with the same keys and delegates on disable, so
        // AssignSys reaches them only while this component is active.
        AssignSys.AddAss<GameObject>("ResourceViewerMgr_LoadModelG", LoadModelG);
        AssignSys.AddAss<GameObject>("ResourceViewerMgr_LoadModelH", LoadModelH);
        AssignSys.AddAss("ResourceViewerMgr_Quit", Quit);
    }
    void OnDisable()
    {
        AssignSys.RemoveAt<GameObject>("ResourceViewerMgr_LoadModelG", LoadModelG);
        AssignSys.RemoveAt<GameObject>("ResourceViewerMgr_LoadModelH", LoadModelH);
        AssignSys.RemoveAt("ResourceViewerMgr_Quit", Quit);
    }
    /// <summary>
    /// 显示/隐藏查看界面
    /// </summary>
    /// <param name="b">true 开启  false 关闭</param>
    public void SetResourceViewerOC(bool b)
    {
        if (!b)//关闭时 先隐藏物体 防止反射出现。再等界面隐藏，不然skybox还存在
        {
            container.gameObject.SetActive(b);
        }
        // Opening does not reactivate the container; the load methods do that through
        // SetResourceViewerOCObj(true).
        view.gameObject.SetActive(b);
        if (b)
        {
            RenderSettings.skybox = sky;
        }
        else
        {
            RenderSettings.skybox = null;
        }
    }
    /// <summary>
    /// 显示/隐藏物体
    /// </summary>
    public void SetResourceViewerOCObj(bool b)
    {
        container.gameObject.SetActive(b);
    }

    /// <summary>
    /// 加载货品 G 渲染距离近  
    /// </summary>
    /// <param name="_go">需要加载的资源</param>
    public void LoadModelG(GameObject _go)
    {
        if (_go == null)
        {
            return;
        }
        // ObjClear only queues destruction of the old children, so they stay in the container
        // until the end of the frame while the new copy is added.
        ObjClear();
        DirectionalLight.shadows = LightShadows.Soft;
        DirectionalLight.intensity = goodsLightInte;
        ShowD.SetActive(true);
        resourceGo = Instantiate(_go);
        RectTool.UpdateModelMat(resourceGo);
        resourceGo.transform.SetParent(container);
        resourceGo.transform.localScale = Vector3.one;
        SetResourceViewerOCObj(true);
        // GetObjHeight runs after parenting, scaling and activation, but before localPosition is
        // set. Its renderer branch reads world-space bounds of the copy wherever it sits at that
        // moment.
        resourceGo.transform.localPosition = Vector3.up * GetObjHeight(resourceGo);
        // ResetToOrign restores the stored yaw and pitch; the distance it restores is overwritten
        // on the next line by the bounds-based value.
        resourceCamera.GetComponent<SimpleMouseScrollWheel>().ResetToOrign();
        resourceCamera.GetComponent<SimpleMouseScrollWheel>().distance = GetDistance(resourceGo);
        resourceCamera.GetComponent<SimpleMouseScrollWheel>().targetHeight = GettargetHeight(resourceGo);
        resourceCamera.GetComponent<SimpleMouseScrollWheel>().maxDistance = goodMaxDis;
        // DoSms must come after distance is assigned, because DoStart copies distance into
        // targetDistance and captures the current camera angles as the origin.
        DoSms();
        SetObjectAnimation(resourceGo);
        CGTools.SetLayer(resourceGo, "ResourceAnimation");
    }
    /// <summary>
    /// On the first load this calls DoStart(true, true, true), which enables operation, zoom and
    /// rotation and records the origin angles. On later loads it only sets canOperate, so the
    /// recorded origin is kept.
    /// </summary>
    void DoSms()
    {
        if (isStart)
        {
            resourceCamera.GetComponent<SimpleMouseScrollWheel>().DoStart(true, true, true);
            isStart = false;
        }
        else
        {
            resourceCamera.GetComponent<SimpleMouseScrollWheel>().canOperate = true;
        }
    }
    void SetObjectAnimation(GameObject g)
    {
        BoxCollider bc = g.GetComponent<BoxCollider>();
        if (bc != null) { bc.enabled = false; }

        Transform[] transfs = g.GetComponentsInChildren<Transform>();
        foreach (Transform tf in transfs)
        {
            if (tf.name.Contains("ani") || tf.name.Contains("Ani"))
            {
                if (tf.gameObject.GetComponentInChildren<BoxCollider>() != null) { }
            }
        }
    }

    /// <summary>
    /// 加载居家 H 渲染距离远
    /// </summary>
    /// <param name="_go">需要加载的资源</param>
    public void LoadModelH(GameObject _go)
    {
        if (_go == null)
        {
            return;
        }
        ObjClear();
        // House mode uses no shadows, hides ShowD and places the model at the container origin. It
        // never sets targetHeight, so the value left by the previous load stays in effect.
        DirectionalLight.shadows = LightShadows.None;
        DirectionalLight.intensity = houseLightInte;
        ShowD.SetActive(false);
        resourceGo = GameObject.Instantiate(_go);
        RectTool.UpdateModelMat(resourceGo);
        resourceGo.transform.SetParent(container);
        resourceGo.transform.localScale = Vector3.one;
        resourceGo.transform.localPosition = Vector3.zero;
        SetResourceViewerOCObj(true);
        resourceCamera.GetComponent<SimpleMouseScrollWheel>().distance = houseDis;
        resourceCamera.GetComponent<SimpleMouseScrollWheel>().maxDistance = houseMaxDis;
        DoSms();
    }
    public Vector4 GetOrign()
    {
        return resourceCamera.GetComponent<SimpleMouseScrollWheel>().GetOrign();
    }

    /// <summary>
    /// Prefers MeshRenderer bounds, then BoxCollider size, and falls back to goodStartDis when
    /// neither exists. The result is capped at goodMaxDis (10).
    /// </summary>
    float GetDistance(GameObject obj)
    {
        float a = goodStartDis;
        if (obj.GetComponent<MeshRenderer>())
        {
            var v = obj.GetComponent<MeshRenderer>().bounds.size;
            a = GetDistanceDis(v);
        }
        else if (obj.GetComponent<BoxCollider>())
        {
            var v = obj.GetComponent<BoxCollider>().size;
            a = GetDistanceDis(v);
        }
        if (a > goodMaxDis)
        {
            a = goodMaxDis;
        }
        return a;
    }
    /// <summary>
    /// Takes the renderer's half-height or half the collider's height, adds goodHeightAdd and
    /// clamps to [0.1, 5]. Examples: extents.y 0.5 gives 0.28; collider size.y 0.2 gives -0.12,
    /// which is raised to 0.1.
    /// </summary>
    float GettargetHeight(GameObject obj)
    {
        float a = goodStartHeightDis;
        if (obj.GetComponent<MeshRenderer>())
        {
            a = obj.GetComponent<MeshRenderer>().bounds.extents.y;
        }
        else if (obj.GetComponent<BoxCollider>())
        {
            a = (obj.GetComponent<BoxCollider>().size.y) * 0.5f;
        }
        a += goodHeightAdd;
        if (a < goodStartHeightDis)
        {
            a = goodStartHeightDis;
        }
        if (a > (goodMaxDis * 0.5f))
        {
            a = goodMaxDis * 0.5f;
        }
        return a;
    }
    /// <summary>
    /// Uses the larger horizontal half-extent, or the half-height scaled by the screen ratio if
    /// that is bigger, plus a margin of 2. Example: size (2, 1, 4) on a 1080×1920 portrait screen
    /// halves to (1, 0.5, 2); 0.5 × 1.78 = 0.89 is below 2, so the result is 4.
    /// </summary>
    float GetDistanceDis(Vector3 bound)
    {
        float a = goodStartDis;
        bound = bound * 0.5f;
        a = bound.x > bound.z ? bound.x : bound.z;//最长边
        // In Portrait this is height/width; any other orientation uses width/height.
        float s = (float)Screen.height / (float)Screen.width;//判断横竖屏
        if (Screen.orientation != ScreenOrientation.Portrait)
        {
            s = (float)Screen.width / (float)Screen.height;
        }
        a = (a > bound.y * s ? a : bound.y * s);//最长边同高度边之间的最长比较 确定镜头需要距离
        a += goodsAddLength;//margin
        return a;
    }

    /// <summary>
    /// 确定物体相对中心点的高度
    /// </summary>
    float GetObjHeight(GameObject obj)
    {
        float centerY = 0;
        float extentsY = 0;
        // Unlike GetDistance, this checks BoxCollider before MeshRenderer. Collider center is in
        // local space, while renderer bounds are in world space.
        if (obj.GetComponent<BoxCollider>())
        {
            centerY = obj.GetComponent<BoxCollider>().center.y;
            extentsY = Mathf.Abs(obj.GetComponent<BoxCollider>().size.y) * 0.5f;
        }
        else if (obj.GetComponent<MeshRenderer>())
        {
            centerY = obj.GetComponent<MeshRenderer>().bounds.center.y;
            extentsY = obj.GetComponent<MeshRenderer>().bounds.extents.y;
        }
        // Lifts models whose center sits below half their height. Example: collider center.y 0,
        // size.y 1 gives 0 < 0.48, so the result is 0.5 − 0 + 0.3 = 0.8. With center.y 0.5 (pivot
        // at the base) the test fails and the result is 0.
        if (centerY < (extentsY - lightGoodsHeightClamb))//等于时候不偏移 大于且不满足条件情况有待调整。
        {
            return extentsY - centerY + lightGoodsHeightAdd;
        }
        return 0;
    }

    /// <summary>
    /// 退出 卸载场景
    /// </summary>
    void Quit()
    {


        // Only resourceGo is destroyed here; the container and the view are left as they are.
        Destroy(resourceGo);
        StartCoroutine(UnLoadScene());
    }

    /// <summary>
    /// 关闭生活场景
    /// </summary>
    IEnumerator UnLoadScene()
    {
        // Logs every loaded scene, then unloads whichever scene is at the last index, found by
        // name. The coroutine ends when the AsyncOperation completes.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            Debug.Log("scene .name..." + scene.name);
            Debug.Log("scene  " + scene.path);
        }
        int index = SceneManager.sceneCount - 1;
        AsyncOperation unload = SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(index).name);
        yield return unload;
    }


    public void ObjClear()
    {
        // Indexing by childCount works because Destroy is deferred to the end of the frame, so no
        // child leaves the list during the loop.
        for (int i = 0; i < container.childCount; i++)
        {
            Destroy(container.GetChild(i).gameObject);
        }
    }
}
