/*
 * Gives a RawImage a mask material with a texture, aspect scale and rect vector. The material is
 * built once per matName and shared through RectTool.matDic.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(UnityEngine.UI.RawImage))]
public class MaskX : MonoBehaviour
{
    [SerializeField]
    Texture maskT;
    [SerializeField]
    string matName;
    [SerializeField]
    Shader shader;
    [SerializeField]
    float rectA;
    [SerializeField]
    Vector4 rectB = Vector4.zero;
    void Start()
    {
        // Without a valid matName, the RawImage keeps its current material.
        if (!matName.IsValid())
            return;
        var h = (GetComponent<RectTransform>().rect.size);

        // Only the first MaskX with a given name builds the material, so _Scale comes from that
        // first instance's rect width/height. Later ones reuse it unchanged.
        if (!RectTool.matDic.ContainsKey(matName))
        {
            Material mat = new Material(shader);
            mat.SetTexture("_Mask", maskT);
            mat.SetFloat("_Scale", (h.x / h.y));
            // When rectB is left at zero, rectA fills all four components. For example, rectA 0.1
            // gives (0.1,0.1,0.1,0.1).
            mat.SetVector("_Rect", rectB == Vector4.zero? Vector4.one * rectA:rectB);
            RectTool.matDic.Add(matName, mat);
        }
        GetComponent<UnityEngine.UI.RawImage>().material = RectTool.matDic[matName];
    }
}
