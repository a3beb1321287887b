/// <summary>
/// 商品信息
/// </summary>
public class model_goods
{
    /// <summary>
    /// 主键
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public int goods_id { get; set; }

    /// <summary>
    /// 商品名称
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// 系列
    /// </summary>
    public string series { get; set; }

    /// <summary>
    /// 编码
    /// </summary>
    public string code { get; set; }

    /// <summary>
    /// 长度
    /// </summary>
    public int length { get; set; }

    /// <summary>
    /// 宽度
    /// </summary>
    public int width { get; set; }

    /// <summary>
    /// 高度
    /// </summary>
    public int height { get; set; }

    /// <summary>
    /// 销售价
    /// </summary>
    public int sell_price { get; set; }

    /// <summary>
    /// 最低价
    /// </summary>
    public int lowest_price { get; set; }

    /// <summary>
    /// 风格
    /// </summary>
    public string style { get; set; }

    /// <summary>
    /// 空间
    /// </summary>
    public string space { get; set; }


    /// <summary>
    /// 品牌
    /// </summary>
    public string brand { get; set; }

    /// <summary>
    /// 主材质
    /// </summary>
    public string material { get; set; }

    /// <summary>
    /// 商品版本
    /// </summary>
    public int version { get; set; }


    /// <summary>
    /// 商品分类
    /// </summary>
    public int goods_type { get; set; }

    /// <summary>
    /// 分类关键字
    /// </summary>
    public string goods_type_child { get; set; }



    /// <summary>
    /// 排序
    /// </summary>
    public int goods_order { get; set; }

    /// <summary>
    /// 状态
    /// </summary>
    public int status { get; set; }

    /// <summary>
    /// 公司id
    /// </summary>
    public int company_id { get; set; }

    /// <summary>
    /// 唯一标识
    /// </summary>
    public string uuid { get; set; }


    /// <summary>
    /// 效果图
    /// </summary>
    public string images { get; set; }

    /// <summary>
    /// 模型文件-ios
    /// </summary>
    public string source_url_ios { get; set; }

    /// <summary>
    /// 模型文件-android
    /// </summary>
    public string source_url_android { get; set; }

    /// <summary>
    /// 模型文件-web
    /// </summary>
    public string source_url_web { get; set; }

    /// <summary>
    /// 是否支持动画
    /// </summary>
    public bool animation { get; set; }

    /// <summary>
    /// 摆放位置
    /// </summary>
    public int place { get; set; }

    /// <summary>
    /// 摆放高度
    /// </summary>
    public string place_height { get; set; }

    /// <summary>
    /// 现场实拍图
    /// </summary>
    public string camera_images { get; set; }

    /// <summary>
    /// 商品简短介绍
    /// </summary>
    public string intro_short { get; set; }

    /// <summary>
    /// 商品介绍图
    /// </summary>
    public string intro_images { get; set; }

    /// <summary>
    /// 商品介绍
    /// </summary>
    public string intro { get; set; }

    /// <summary>
    /// 商品介绍类型 1图文 3网页
    /// </summary>
    public int intro_type { get; set; }

    /// <summary>
    /// 是否吸附墙面或顶面
    /// </summary>
    public bool adsorption { get; set; }

    /// <summary>
    /// 添加时间
    /// </summary>
    public int addtime { get; set; }

    /// <summary>
    /// 操作人
    /// </summary>
    public string admin_name { get; set; }

    /// <summary>
    /// 是否隐藏
    /// </summary>
    public bool is_hide { get; set; }

    /// <summary>
    /// 特惠
    /// </summary>
    public bool is_preferential { get; set; }

    /// <summary>
    /// 新品
    /// </summary>
    public bool is_new { get; set; }

    /// <summary>
    /// 热门
    /// </summary>
    public bool is_hot { get; set; }

    /// <summary>
    /// 精品
    /// </summary>
    public bool is_boutique { get; set; }
    /// <summary>
    /// Like every public property here, this maps to a column of the same name, so renaming it
    /// stops existing local rows from loading into it. It has no NotNull attribute, so rows saved
    /// before this column existed may come back with a null color name; check for null before
    /// displaying it or using it as a key.
    /// </summary>
    public string material_color_name { get; set; }
    /// <summary>
    /// Stored as an integer column and read back as a bool. A row that never had this column set
    /// reads as false, so a product only counts as a mall product when the flag was saved
    /// explicitly. Keep this field next to is_hide and the other flags rather than folding it into
    /// status, which is a separate integer.
    /// </summary>
    public bool is_mall { get; set; }



}
