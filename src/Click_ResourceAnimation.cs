/*
 * On each pointer click, logs through GUIConsole and flips an integer Animator parameter named
 * index between 0 and 1 on the nearest Animator in this object or its parents. It then logs
 * whether that Animator has a controller.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Click_ResourceAnimation : MonoBehaviour, IPointerClickHandler
{
    public GameObject aniObj;
    private Animator animator;
    int index = -1;

    void Start()
    {

    }

    public void Init( GameObject g )
    {
        aniObj = g;
        animator = aniObj.GetComponent<Animator>();
    }

    public void OnPointerClick( PointerEventData eventData )
    {
        GUIConsole.Instance.HandleLog( " .. .click resource ani...  ...", "", LogType.Log );
        DoAni();
    }

    public void DoAni()
    {
        // Looked up again on every call, which replaces the Animator stored by Init.
        animator = gameObject.GetComponentInParent<Animator>();
        if ( animator == null )
        {
            GUIConsole.Instance.HandleLog( " .. .click animator is null.. ani...  ...", "", LogType.Log );

            return;
        }

        // index starts at -1, so successive clicks give 0, 1, 0, 1 and so on.
        index = ( index + 1 ) % 2;

        animator.SetInteger( "index", index );

        GUIConsole.Instance.HandleLog( " .. .set interge index...  ..." + index, "", LogType.Log );


        if ( animator.runtimeAnimatorController == null )
        {
            GUIConsole.Instance.HandleLog( " .. controller is null.  ..." + index, "", LogType.Log );
        }
        else
        {
            GUIConsole.Instance.HandleLog( " .. controller is yesye syes .  ..." + index, "", LogType.Log );
        }
             
    }
}
