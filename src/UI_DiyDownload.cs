/*
 * Download control inside a PT_Diy screen. Start registers CheckDown with the parent PT_Diy.
 * Clicks on the download button and on each type toggle under typeP are forwarded to that parent.
 * The button's label and state come from the counts PT_Diy reports back through CheckDown.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json;

/// <summary>
/// UI_Diy 换装下载
/// </summary>
public class UI_DiyDownload : MonoBehaviour
{

    public Button downloadB;
    public Transform typeP;

    /// <summary>
    /// Flipped on every click: true means the user has started downloading, false means stopped.
    /// </summary>
    bool downloading = false;

    // Use this for initialization
    void Start()
    {
        if (GetComponentInParent<PT_Diy>())
        {
            GetComponentInParent<PT_Diy>().SetCheckDownloadsAct(CheckDown);
        }
    }

    private void OnEnable()
    {
        downloadB.onClick.AddListener(OnDownload);
        if (typeP)
        {
            for (int a = 0; a < typeP.childCount; a++)
            {
                // Copies the loop variable so each lambda captures its own child index rather than
                // the final value of a.
                int i = a;
                typeP.GetChild(i).GetComponent<Toggle>().onValueChanged.AddListener(
                  (b) =>
                  {
                      if (GetComponentInParent<PT_Diy>())
                      {
                          GetComponentInParent<PT_Diy>().OnType(i, b);
                      }
                  });
            }
        }
    }

    private void OnDisable()
    {
        downloadB.onClick.RemoveListener(OnDownload);
        if (typeP)
        {
            for (int a = 0; a < typeP.childCount; a++)
            {
                // Clears every listener on these toggles, including any added by other components.
                typeP.GetChild(a).GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
            }
        }
    }

    private void OnDownload()
    {
        // Each click flips the state, updates the ButtonX visual and tells PT_Diy to start or
        // stop.
        downloading = !downloading;
        downloadB.GetComponent<ButtonX>().OnChanged(downloading);
        if (GetComponentInParent<PT_Diy>())
        {
            GetComponentInParent<PT_Diy>().OnDownload(downloading);
        }
    }

    //检测换装材质下载情况
    void CheckDown(int count, string downloadingName, string str)
    {
        // A count of zero means nothing is left to download: the button is reset to off and
        // disabled, and its label shows str.
        if (count == 0)
        {
            downloadB.GetComponent<Text>().text = "全部已下载     " + str;
            downloadB.GetComponent<ButtonX>().OnChanged(false);
            downloadB.interactable = false;
        }
        else
        {
            downloadB.interactable = true;
            // With items remaining, the label shows the current item's name while downloading,
            // otherwise the download-all prompt.
            if (downloading)
            {
                downloadB.GetComponent<Text>().text = downloadingName + "     正在下载     " + str;
            }
            else
                downloadB.GetComponent<Text>().text = "下载全部     " + str;
        }
    }





}
