/*
 * Defines a singleton component whose only method writes a fixed line to the Unity console.
 */
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.Networking;
using System.Net.Http;
using DG.Tweening;
using LitJson;
using Newtonsoft.Json;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class X_ceshi : X_SingletonMonoBehaviour<X_ceshi> {

    public void Text()
    {
        Debug.Log("l;ihjklkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkkk");
    }
}
