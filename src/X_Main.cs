using UnityEngine;

/// <summary>
/// 项目用
/// </summary>
public class X_Main : X_SingletonMonoBehaviour<X_Main>
{
    public override void Awake()
    {
        base.Awake();
    }

    // Start is called before the first frame update
    void Start()
    {
        Loading();
    }

    private void Loading()
    {
        // Adds X_Loading only if it is absent, so one object never runs the startup flow twice.
        if (GetComponent<X_Loading>() == null){
            gameObject.AddComponent<X_Loading>();
        }
        Debug.Log("X_Main Loading");
    }
}
