/*
 * Each frame while Touched is true, tracks whether more than one finger is on the screen and
 * writes that to ARMgr.isTouchScale only when it changes. Otherwise the last value stays.
 */
using UnityEngine;

public class TouchMgr : X_SingletonMonoBehaviour<TouchMgr>
{
    bool touchMore2;
    public bool Touched = true;
    private void Start()
    {
    }

    private void Update()
    {
        if (!Touched)
            return;
        if (Input.touchCount>1)
        {
            TouchMore2 = true;
        }
        else
        {
            TouchMore2 = false;
        }
    }

    bool TouchMore2
    {
        get { return touchMore2; }
        set
        {
            if (value != touchMore2)
            {
                touchMore2 = value;
                DoTouchMore2();
            }
        }
    }
    void DoTouchMore2()
    {
        ARMgr.isTouchScale = touchMore2;
    }
}
