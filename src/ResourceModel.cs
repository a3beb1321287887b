/*
 * Holds the catalog data of one resource, such as model and picture addresses, sizes, brand,
 * style, category, price and placement, as plain settable properties with no logic. Almost every
 * value is kept as a string, including sizes, price, weight, anchors and yes/no flags such as
 * IsRotate and HasSkin. Only AttachType, ResType, IsAssemble and ReflectHDR are typed.
 */
using UnityEngine;

public class ResourceModel
{
    public string AddedTime { get; set; }

    public string BrandId { get; set; }

    public string CanvasPic { get; set; }

    public string BumpTex { get; set; }

    public string Categoryid { get; set; }

    public string Detailsid { get; set; }

    public string IsCommend { get; set; }

    public string IsRotate { get; set; }

    public string ModelMetadata { get; set; }

    public string Orders { get; set; }

    public string OriginUrl { get; set; }

    /// <summary>
    /// IOS 使用该参数取模型
    /// </summary>
    public string OriginUrlIOS { get; set; }

    public string PicUrl { get; set; }

    /// <summary>
    /// Price is text, so it has to be parsed before it can be summed or compared as a number.
    /// </summary>
    public string Price { get; set; }

    public string ResourceKey { get; set; }

    /// <summary>
    /// Height, length and width are text as well, so any code measuring with them must parse them
    /// first; no unit is fixed here.
    /// </summary>
    public string ResourceHeight { get; set; }

    public string ResourceLength { get; set; }

    public string ResourceWidth { get; set; }

    public string ResourceVersion { get; set; }

    public string Size3d { get; set; }

    public string Status { get; set; }

    public string StyleId { get; set; }

    public string Title { get; set; }

    /// <summary>
    /// 安装类型
    /// </summary>
    public PlaceType AttachType { get; set; }

    /// <summary>
    /// 安装高度
    /// </summary>
    public string AttachementHeight { get; set; }

    /// <summary>
    /// 是否换肤
    /// </summary>
    public string HasSkin { get; set; }

    /// <summary>
    /// 是否同款
    /// </summary>
    public string HasSameResource { get; set; }

    public string MasterDetailsId { get; set; }

    public string StyleName { get; set; }

    public string BrandName { get; set; }

    public string CategoryName { get; set; }

    /// <summary>
    /// The anchor coordinates are also text rather than numbers.
    /// </summary>
    public string AnchorX { get; set; }

    public string AnchorY { get; set; }

    public bool IsAssemble { get; set; }

    public string Weight { get; set; }

    public string WeightUnit { get; set; }
    // 精品链接
    public string BoutiqueUrl { get; set; }
    // 材质
    public string Material_ { get; set; }
    // 产地
    public string Origin { get; set; }
    public bool ReflectHDR { get; set; }
    public ResourceType ResType { get; set; }
    public string InitHeight { get; set; }
    public string Thumb { get; set; }

    
}
