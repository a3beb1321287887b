/*
 * An SQLite4Unity3d row for a community keyed by community_id; here company_id is stored as a
 * string.
 */
using UnityEngine;
using SQLite4Unity3d;

public class model_community
{
    [PrimaryKey, NotNull]
    //小区ID
    public int community_id { get; set; }
    //小区名称
    public string community_name { get; set; }
    //父级行政区ID
    public int parent_id { get; set; }
    //小区图片
    public string images { get; set; }
    //小区开盘时间
    public string community { get; set; }
    //开发商
    public string developer { get; set; }
    //小区简介
    public string intro { get; set; }
    //公司ID
    public string company_id { get; set; }

    /// <summary>
    /// Ignore keeps isdefault and role_type out of the table, so they exist only on the in-memory
    /// object.
    /// </summary>
    [SQLite4Unity3d.Ignore]
    public bool isdefault { get; set; }

    [SQLite4Unity3d.Ignore]
    public int role_type { get; set; }

    public model_community( ){
	}
}
