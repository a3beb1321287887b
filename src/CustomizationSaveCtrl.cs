/*
 * A save dialog: Init stores the project name, whether the project is already saved, and a
 * callback. OnEnable wires the buttons and OnDisable removes those listeners, so reopening does
 * not stack handlers. The callback gets the typed name and true for a confirmed save-as, or false
 * for a direct save of an already saved project. The handlers read the fields when clicked, so
 * Init works before or after enabling.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CustomizationSaveCtrl : MonoBehaviour
{
    public GameObject saveOtherObj;

    public Button saveBtn;
    public Button saveOtherBtn;
    public Button ProjectNameBox_Sure;
    public Button ProjectNameBox_Cancel;
    public InputField ProjectNameBox_InputName;
    public Button exitBtn;

    private Action<string, bool> nameAct;
    private bool isSaved;

    private void OnEnable()
    {
        saveOtherObj.SetActive(false);
        saveBtn.onClick.AddListener(() =>
            {
                // An already saved project is saved directly and the dialog closes; otherwise the
                // name box opens first.
                if (isSaved)
                {
                    nameAct?.Invoke(ProjectNameBox_InputName.text, false);
                    gameObject.SetActive(false);
                }
                else
                {
                    saveOtherObj.SetActive(true);
                }
            });
        saveOtherBtn.onClick.AddListener(() =>
        {
            saveOtherObj.SetActive(true);
        });
        ProjectNameBox_Sure.onClick.AddListener(() =>
        {
            nameAct?.Invoke(ProjectNameBox_InputName.text, true);
            gameObject.SetActive(false);
        });
        ProjectNameBox_Cancel.onClick.AddListener(() =>
        {
            saveOtherObj.SetActive(false);
        });
        exitBtn.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
    }
    private void OnDisable()
    {
        // RemoveAllListeners removes only runtime listeners, so any set in the Inspector stay.
        saveBtn.onClick.RemoveAllListeners();
        saveOtherBtn.onClick.RemoveAllListeners();
        ProjectNameBox_Sure.onClick.RemoveAllListeners();
        ProjectNameBox_Cancel.onClick.RemoveAllListeners();
        exitBtn.onClick.RemoveAllListeners();
    }

    public void Init(string name, bool _isSaved,Action<string, bool> _nameAct)
    {
        isSaved = _isSaved;
        ProjectNameBox_InputName.text = name;
        nameAct = _nameAct;
    }

    void SaveBtnOnclick()
    {
        saveOtherObj.SetActive(true);
    }
}
