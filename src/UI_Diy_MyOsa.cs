/*
 * Shows or hides the red-dot object myTisi from the bool values published under the key
 * "UI_Diy_MyOsa_" through AssignSys, and listens only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//自定义换装的osa界面上提示小红点
public class UI_Diy_MyOsa : MonoBehaviour
{
    public GameObject myTisi;
    void Start()
    {

    }
    private void OnEnable()
    {
        AssignSys.AddAss<bool>("UI_Diy_MyOsa_", SetTishi);
    }
    private void OnDisable()
    {
        AssignSys.RemoveAt<bool>("UI_Diy_MyOsa_", SetTishi);
    }
    //设置显示
    public void SetTishi(bool b)
    {
        myTisi.SetActive(b);
    }
}
