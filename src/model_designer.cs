/*
 * An SQLite4Unity3d row for designer details keyed by goods_id rather than designer_id, so each
 * goods id carries at most one designer record.
 */
using UnityEngine;
using SQLite4Unity3d;

public class model_designer
{
    [PrimaryKey, NotNull]
    //	商品编号
    public int goods_id { get; set; }
    //	设计师编号
    public int designer_id { get; set; }
    //	会员ID
    public int member_id { get; set; }
    //	设计师评分
    public int score { get; set; }
    //	设计师等级
    public int level { get; set; }
    //	从业年限
    public int working_years { get; set; }
    //	设计理念
    public string design_concept { get; set; }
    //	擅长风格
    public string goodat_style { get; set; }
    //	毕业学校
    public string graduated_school { get; set; }

    public model_designer(){
	}
}
