/*
 * An SQLite4Unity3d row for a news article keyed by n_id, with titles, column, author, image,
 * summary, content, an integer publish time and source.
 */
using UnityEngine;
using SQLite4Unity3d;

public class model_find
{
	[PrimaryKey, NotNull]
	//	编号
	public int n_id {get; set;}
	//	标题
	public string news_title {get; set;}
	//	简要标题
	public string news_titleshort {get; set;}
	//	栏目
	public int news_columnid {get; set;}
	//	作者
	public string news_auto {get; set;}
	//	图片
	public string news_img {get; set;}
	//	内容摘要
	public string news_scontent {get; set;}
	//	内容
	public string news_content {get; set;}
	//	发布时间
	public int news_time {get; set;}
	//	来源
	public string news_source {get; set;}

	public model_find(){
	}
}
