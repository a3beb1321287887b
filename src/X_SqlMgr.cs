/*
 * Reads and writes a local SQLite database of goods, categories, samples (方案), sample rooms,
 * houses and client configuration for the rest of the app, which reaches it through the singleton
 * Instance. Almost every method opens its own SqliteOPBase connection, runs one query or walks a
 * whole table in memory, closes the connection and returns rows, a single row or null; most reads
 * keep only rows with status > 0. IsSqlUpdate compares four local table row counts with counts
 * stored as JSON in UserDataMgr.PlayerMemory.sql, caches the per-table flags in Updateds, and
 * IsSqlUpdatedAll reads that cache. Write methods call InsertOrReplace or Delete, then Commit,
 * then Close.
 */
using Newtonsoft.Json;
using SQLite4Unity3d;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 模型数据库辅助类
/// </summary>
public class X_SqlMgr : X_SingletonMonoBehaviour<X_SqlMgr>
{

    /// <summary>
    /// Per-table row counts, stored as JSON in PlayerMemory.sql and read back by IsSqlUpdate; the
    /// goods, category, sample and sample room counts line up with keys 0, 1, 2 and 3 of Updateds.
    /// </summary>
    public class SqlJ
    {
        /// <summary>
        /// 商品
        /// </summary>
        public int model_goods { get; set; }
        /// <summary>
        /// 分类
        /// </summary>
        public int model_category { get; set; }
        /// <summary>
        /// 方案
        /// </summary>
        public int model_sample { get; set; }
        /// <summary>
        /// 方案房间
        /// </summary>
        public int model_sample_room { get; set; }
        /// <summary>
        /// Each property becomes the larger of its argument and the row count of the matching local
        /// table, so a stored count never falls below what is already on disk; for example
        /// _model_goods = 50 with 120 local goods rows gives model_goods = 120, and 200 would stay
        /// 200.
        /// </summary>
        public SqlJ(int _model_goods, int _model_category, int _model_sample, int _model_sample_room)
        {
            // Keys 0 to 3 start at zero so that a failed table read compares each argument against
            // 0, which lets the argument through unchanged.
            Dictionary<int, int> Counts = new Dictionary<int, int>()
            {
                { 0,0},{1,0},{2,0},{3,0}
            };
            
            var sqliteOPBase = new SqliteOPBase(true);
            // Counts are read in order, so if one Table read throws, the earlier counts keep their
            // values and the later ones stay 0.
            try
            {
                Counts[0] = sqliteOPBase._connection.Table<model_goods>().Count();
                Counts[1] = sqliteOPBase._connection.Table<model_category>().Count();
                Counts[2] = sqliteOPBase._connection.Table<model_sample>().Count();
                Counts[3] = sqliteOPBase._connection.Table<model_sample_room>().Count();
            }
            catch { }
            // Plain max of two ints: an argument equal to the local count takes the local count,
            // which has the same value.
            this.model_goods = _model_goods > Counts[0] ? _model_goods : Counts[0] ;
            this.model_category = _model_category > Counts[1] ? _model_category : Counts[1];
            this.model_sample = _model_sample > Counts[2] ? _model_sample : Counts[2];
            this.model_sample_room = _model_sample_room > Counts[3] ? _model_sample_room : Counts[3];
        }
    }

    /// <summary>
    /// Cache of per-table flags, keyed 0 to 3 as in SqlJ; true means the local table is still
    /// marked for update. It stays null until IsSqlUpdate gets stored counts, and once set it is
    /// returned as is and never rebuilt in this class.
    /// </summary>
    private Dictionary<int, bool> Updateds;

    /// <summary>
    /// Set to true by IsSqlUpdatedAll when all four flags are true; nothing in this class sets it
    /// back to false.
    /// </summary>
    public bool isUptatingAll = false;
    void Start()
    {
    }
   

    /// <summary>
    /// 等待数据库读取
    /// </summary>

    public bool IsSqlUpdatedAll()
    {
        // Uses the cached flags when present and otherwise asks IsSqlUpdate, which may itself
        // return an uncached all-true result when no counts are stored.
        var updateds = Updateds;
        if (updateds == null)
        {
           updateds = IsSqlUpdate();
        }
        // Returns false at the first table whose flag is false; for example, if the goods table
        // already has enough rows, key 0 is false and the result is false without looking at the
        // others.
        foreach (var dic in updateds)
        {
            if (!dic.Value)
            {
                return false;
            }
        }
        // Reached only when every flag is true, such as when PlayerMemory.sql holds no counts yet.
        isUptatingAll = true;
        return true;
    }
    /// <summary>
    /// 检查是否更新网络数据库
    /// </summary>
    public Dictionary<int, bool> IsSqlUpdate()
    {
        // Once a result has been cached, later calls skip the database and the JSON entirely.
        if (Updateds != null)
        {
            return Updateds;
        }
        // Every table starts marked for update; a flag is cleared only when the local table proves
        // to have enough rows.
        Dictionary<int, bool> Updateds_r = new Dictionary<int, bool>()
        {
            {0,true },
            {1,true },
            {2,true },
            {3,true },
        };
        string Models = UserDataMgr.PlayerMemory.sql;
        // With no stored counts the all-true defaults are returned without being cached, so the
        // next call checks again.
        if (!Models.IsValid())
        {
            return Updateds_r;
        }
        // The stored counts to compare with; a table whose local count has not reached its stored
        // count keeps its flag.
        var sqljs = JsonConvert.DeserializeObject<X_SqlMgr.SqlJ>(Models);
        SqliteOPBase OP = new SqliteOPBase(true);
        try
        {
            int model_goods = OP._connection.Table<model_goods>().Count();
            // A flag is cleared only when the local table is not empty and has at least the stored
            // count; for example stored 120 with local 120 or 130 gives false, local 100 stays
            // true, and an empty table stays true even if the stored count is 0.
            if (model_goods > 0 && model_goods >= sqljs.model_goods)
            {
                Updateds_r[0] = false;
            }
            int model_category = OP._connection.Table<model_category>().Count();
            if (model_category > 0 && model_category >= sqljs.model_category)
            {
                Updateds_r[1] = false;
            }
            int model_sample = OP._connection.Table<model_sample>().Count();
            if (model_sample > 0 && model_sample >= sqljs.model_sample)
            {
                Updateds_r[2] = false;
            }
            int model_sample_room = OP._connection.Table<model_sample_room>().Count();
            if (model_sample_room > 0 && model_sample_room >= sqljs.model_sample_room)
            {
                Updateds_r[3] = false;
            }
        }
        catch { }

        Updateds = Updateds_r;
        return Updateds_r;
    }

    /// <summary>
    /// 解析 分类Id变为分类名
    /// </summary>
    /// <param name="_str"></param>
    /// <returns></returns>
    public static string RectStringCET(string _str)
    {
        // The ids parsed from _str with ',' as separator are looked up one by one; each found name
        // is appended with no separator, and ids with no active category add nothing, so ids 3 and
        // 7 named "A" and "B" give "AB".
        var rects = RectTool.RectInt(_str, ',');
        string str = "";
        for (int i = 0; i < rects.Count; i++)
        {
            // Each lookup opens and closes its own connection through GetCategoryById_S.
            var cats = Instance.GetCategoryById_S(rects[i]);
            if (cats != null)
                str += cats.category_name;
        }
        return str;

    }
    /// <summary>
    /// 解析 分类Id变为分类名
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static string RectStringCET(int _id)
    {
        // Returns "" when the id has no category row with status > 0.
        string str = "";
        var cats = Instance.GetCategoryById_S(_id);
        if (cats != null)
            str = cats.category_name;
        return str;

    }

    /// <summary>
    /// 解析 Id变为分类名 
    /// 检查不到的话 会删除对应Id
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static List<string> RectStringCET(List<int> _id)
    {
        // The loop walks a copy because ids whose category is missing are removed from the
        // caller's own list; removing them from the list being indexed would shift the indexes.
        List<string> strs = new List<string>();
        List<int> newids = new List<int>();
        newids.AddRange(_id);
        for (int i = 0; i < newids.Count; i++)
        {
            var cats = Instance.GetCategoryById_S(newids[i]);
            if (cats != null)
            {
                strs.Add(cats.category_name);
            }
            else
            {
                // The caller's list is changed in place: for _id [1, 2, 3] where 2 has no active
                // category, the result holds the names for 1 and 3 and _id becomes [1, 3]. Remove
                // drops the first equal entry, so a repeated missing id is removed once for each
                // time it appears.
                _id.Remove(newids[i]);
            }

        }
        return strs;

    }
    /// <summary>
    /// 解析 Id变为分类名 
    /// 检查不到的话 会删除对应Id
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static Dictionary<int, string> RectDicCET(List<int> _id)
    {
        // Same walk as the list version, but names are keyed by category id; a found id that
        // appears twice in _id makes Dictionary.Add throw, so the found ids must be distinct.
        var strs = new Dictionary<int, string>();
        var newids = new List<int>(_id);
        for (int i = 0; i < newids.Count; i++)
        {
            var cats = Instance.GetCategoryById_S(newids[i]);
            if (cats != null)
            {
                strs.Add(newids[i], cats.category_name);
            }
            else
            {
                // Missing ids are removed from the caller's list here too, so after the call _id
                // lines up with the dictionary keys.
                _id.Remove(newids[i]);
            }
        }
        return strs;

    }
    /// <summary>
    /// Returns "" for a null row; otherwise the Android source URL with every space character
    /// removed.
    /// </summary>
    public static string GetSourceUrl(model_goods model_Goods)
    {
        if (model_Goods == null)
        {
            return "";
        }

        return model_Goods.source_url_android.Replace(" ", "");
        
    }
    /// <summary>
    /// Same rule as the goods overload, applied to a sample room's Android source URL.
    /// </summary>
    public static string GetSourceUrl(model_sample_room model_Sample_Room)
    {
        if (model_Sample_Room == null)
        {
            return "";
        }

        return model_Sample_Room.source_url_android.Replace(" ", "");

    }

    /// <summary>
    /// Returns the first category with this id and status &gt; 0, or null. The connection is closed
    /// before the list is read, which is fine because Query has already materialized the rows.
    /// </summary>
    public model_category GetCategoryById_S(int id)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        var query = $"select * from model_category where category_id = {id} and  status > 0";
        List<model_category> list = sqliteOPBase._connection.Query<model_category>(query);
        sqliteOPBase._connection.Close();
        if (list.Count > 0)
        {
            return list[0];
        }
        return null;
    }

    /// <summary>
    /// 获取可进行筛选分类的id列表
    /// </summary>
    /// <returns></returns>
    public List<int> GetGoodsCategoryType(string conf_name = "goodsCategory")
    {
        List<int> reList = new List<int>();
        // conf_name is passed as a bound parameter, and only the first matching active row is
        // used.
        var query = "select * from model_client_conf where conf_name = ?" + " and status > 0";
        var sqliteOPBase = new SqliteOPBase(true);
        List<model_client_conf> list = sqliteOPBase._connection.Query<model_client_conf>(query, conf_name);
        if (list.Count > 0)
        {
            // Empty entries are dropped, so "3,,5," gives [3, 5]; each remaining entry must parse
            // as int, or int.Parse throws and the connection is left open.
            var strs = list[0].conf_value.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < strs.Length; i++)
            {
                reList.Add(int.Parse(strs[i]));
            }
        }
        sqliteOPBase._connection.Close();
        return reList;
    }
    /// <summary>
    /// 依据conf_name从client_conf查找列表内的存储全部分类
    /// </summary>
    /// <returns></returns>
    public List<model_category> GetGoodsCategoryTypeToCat(string conf_name = "goodsCategory")
    {
        // Reads the configured id list first, then scans the whole category table and keeps rows
        // whose id is on that list, in table order rather than list order; these rows are not
        // filtered by status.
        List<int> conf = GetGoodsCategoryType(conf_name);
        List<model_category> reList = new List<model_category>();
        var sqliteOPBase = new SqliteOPBase(true);

        var wcs = sqliteOPBase._connection.Table<model_category>();

        if (wcs != null)
        {
            foreach (var category in wcs)
            {
                if (conf.Contains(category.category_id))
                {
                    reList.Add(category);
                }
            }
        }


        sqliteOPBase._connection.Close();
        return reList;
    }

    /// <summary>
    /// Scans the whole category table and keeps rows whose id is a key of dic, such as the
    /// dictionary built by RectDicCET; rows are not filtered by status, and the result follows
    /// table order.
    /// </summary>
    public List<model_category> GetCategoryByDicKey(Dictionary<int, string> dic)
    {
        List<model_category> reList = new List<model_category>();


        var sqliteOPBase = new SqliteOPBase(true);

        var wcs = sqliteOPBase._connection.Table<model_category>();

        if (wcs != null)
        {
            foreach (var category in wcs)
            {
                if (dic.ContainsKey(category.category_id))
                {
                    reList.Add(category);
                }
            }
        }


        sqliteOPBase._connection.Close();
        return reList;
    }

    /// <summary>
    /// 获取某一类商品分类 id 
    /// 2,3,4,5 数据库中获取
    /// </summary>
    /// <returns></returns>
    public List<int> GetAllCategoryToInt(int id = 2)
    {
        List<int> reList = new List<int>();
        // Categories of the given category_type that are active and whose name is not empty or
        // only spaces; this method returns just their ids.
        var query = $"select * from model_category where category_type = {id} and status > 0 and trim(category_name) != ''";
        var sqliteOPBase = new SqliteOPBase(true);
        List<model_category> list = sqliteOPBase._connection.Query<model_category>(query);
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                reList.Add(list[i].category_id);
            }
        }
        sqliteOPBase._connection.Close();
        return reList;
    }
    /// <summary>
    /// 获取某一类商品分类
    /// 2,3,4,5
    /// </summary>
    /// <returns></returns>
    public List<model_category> GetAllCategoryToCat(int id = 2)
    {
        List<model_category> reList = new List<model_category>();
        // Same filter as GetAllCategoryToInt, but returns the rows themselves.
        var query = $"select * from model_category where category_type = {id} and status > 0 and trim(category_name) != ''";
        var sqliteOPBase = new SqliteOPBase(true);
        List<model_category> list = sqliteOPBase._connection.Query<model_category>(query);
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                reList.Add(list[i]);
            }
        }
        sqliteOPBase._connection.Close();
        return reList;
    }
    /// <summary>
    /// 根据goods_id获取商品数据
    /// </summary>
    /// <param name="id">商品goods_id</param>
    /// <returns></returns>
    public model_goods GetGoodsById_S(int id)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // Returns the first active goods row with this goods_id, or null.
        var query = $"select * from model_goods where goods_id = {id}" + " and status > 0";
        List<model_goods> list = sqliteOPBase._connection.Query<model_goods>(query);
        sqliteOPBase._connection.Close();
        if (list.Count > 0)
        {
            return list[0];
        }
        return null;
    }
    /// <summary>
    /// 获取所有商品数据
    /// </summary>
    /// <returns></returns>
    public List<model_goods> GetGoodsList()
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // All goods with status > 0, in the order SQLite returns them.
        var query = "select * from model_goods where status > 0";
        List<model_goods> list = sqliteOPBase._connection.Query<model_goods>(query);
        sqliteOPBase._connection.Close();
        return list;
    }

    /// <summary>
    /// 通过index列表获取商品列表
    /// </summary>
    /// <returns></returns>
    public List<model_goods> GetGoodsList(List<int> ids)
    {
        List<model_goods> GoodsList = new List<model_goods>();
        var sqliteOPBase = new SqliteOPBase(true);

        // Walks the whole goods table in memory, and ids.Contains is a linear search, so the cost
        // grows as table rows times ids; results keep table order and skip inactive rows.
        var sqc1 = sqliteOPBase._connection.Table<model_goods>();
        if (sqc1 != null)
        {
            foreach (var model_Goods in sqc1)
            {
                if (ids.Contains(model_Goods.goods_id) && model_Goods.status > 0)
                {
                    GoodsList.Add(model_Goods);
                }
            }
        }
        sqliteOPBase._connection.Close();
        return GoodsList;
    }

    /// <summary>
    /// 通过类型列表获取商品列表
    /// </summary>
    /// <returns></returns>
    public List<model_goods> GetGoodsListByType(GoodsMode _goodsMode)
    {

        // Goods are kept only if they meet every criterion in _goodsMode.goodsMode, plus the
        // search text when Searched is set. Each criterion adds 1 to a score and takes it back
        // when the goods matches or the criterion's list is empty, so a score of 0 means
        // everything matched.
        List<model_goods> GoodsList = new List<model_goods>();

        var sqliteOPBase = new SqliteOPBase(true);
        var wcs = sqliteOPBase._connection.Table<model_goods>();
        if (wcs != null)
        {
            List<int> GoodsType
                = new List<int>();
            // The selected categories are widened to their descendants: the first call returns
            // every active category whose path starts with a selected category's path, and the
            // second call repeats that from the result and appends it, so GoodsType can hold
            // repeats, which Contains ignores.
            if (_goodsMode.goodsMode.ContainsKey(FurnitureMode.GoodsType.GoodsType))
            {
                GoodsType = GetCategoryByParentId(_goodsMode.goodsMode[FurnitureMode.GoodsType.GoodsType]);
                var lastTypeInt = GetCategoryByParentId(GoodsType);
                GoodsType.AddRange(lastTypeInt);
            }

            foreach (var model_Goods in wcs)
            {
                if (model_Goods.status > 0)
                {
                    // Empty arrays stand for goods with no space, style or material value, so such
                    // goods fail any non-empty criterion of that kind.
                    string[] space = new string[0];
                    string[] style = new string[0];
                    string[] mat = new string[0];
                    if (model_Goods.space.IsValid())
                    {
                        space = model_Goods.space.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    }
                    if (model_Goods.style.IsValid())
                    {
                        style = model_Goods.style.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    }

                    if (model_Goods.material.IsValid())
                    {
                        mat = model_Goods.material.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    }

                    // Example: with Space [4] and Style [], goods whose space is "4,9" score +1-1
                    // for space and +1-1 for style and are kept, while goods whose space is "9"
                    // end at 1 and are dropped.
                    int scoore = 0;
                    foreach (var pair in _goodsMode.goodsMode)
                    {

                        switch (pair.Key)
                        {
                            case FurnitureMode.GoodsType.Space:
                                //户型
                                scoore++;
                                // Counts as a match whatever RectTool.Intersect returns true for,
                                // given the selected values and the goods' space entries; an empty
                                // selection always matches.
                                if ((RectTool.Intersect(pair.Value, space.ToList())
                                         || pair.Value.Count == 0)
                                   )
                                {
                                    scoore--;
                                }
                                break;
                            case FurnitureMode.GoodsType.Style:
                                //风格
                                scoore++;
                                if ((RectTool.Intersect(pair.Value, style.ToList())
                                    || pair.Value.Count == 0)
                                   )
                                {
                                    scoore--;
                                }
                                break;
                            case FurnitureMode.GoodsType.GoodsType:
                                //分类
                                scoore++;
                                // Compared against the widened GoodsType list, not against
                                // pair.Value directly, so goods filed under a subcategory of a
                                // selected category match.
                                if (GoodsType.Contains(model_Goods.goods_type)
                                    || pair.Value.Count == 0
                                   )
                                {
                                    scoore--;
                                }
                                break;
                            case FurnitureMode.GoodsType.Brand:
                                //品牌
                                scoore++;
                                // Brand is stored as text and compared as an int, so a non-empty
                                // brand that is not a whole number makes int.Parse throw.
                                if ((model_Goods.brand.IsValid() 
                                    && pair.Value.Contains(int.Parse(model_Goods.brand)))
                                    || pair.Value.Count == 0
                                   )
                                {
                                    scoore--;
                                }
                                break;
                            case FurnitureMode.GoodsType.Mat:
                                //材质
                                scoore++;
                                // Material works like space and style: it is compared through
                                // RectTool.Intersect against the goods' comma-separated material
                                // entries.
                                if ((RectTool.Intersect(pair.Value, mat.ToList())
                                   || pair.Value.Count == 0)
                                   )
                                {
                                    scoore--;
                                }
                                break;
                            default: break;

                        }

                    }
                    if (_goodsMode.Searched)
                    {
                        scoore++;
                        // string.Contains is ordinal and case-sensitive, and an empty SearchStr
                        // matches every name.
                        if (model_Goods.name.Contains(_goodsMode.SearchStr))
                        {
                            scoore--;
                        }
                    }
                    if (scoore == 0)
                    {
                        GoodsList.Add(model_Goods);
                    }
                }

            }
        }
        if (_goodsMode.Searched)
        {
            List<model_goods> newSearList = new List<model_goods>();
            // Keeps only names containing SearchStr, in the same order; the connection is closed
            // on both return paths.
            for (int i = 0; i < GoodsList.Count; i++)
            {
                if (GoodsList[i].name.Contains(_goodsMode.SearchStr))
                {
                    newSearList.Add(GoodsList[i]);
                }
            }
            sqliteOPBase._connection.Close();
            return newSearList;
        }
        sqliteOPBase._connection.Close();
        return GoodsList;
    }

    /// <summary>
    /// 通过类型列表获取商品列表 (字符串)
    /// </summary>
    /// <returns></returns>
    public List<model_goods> GetGoodsListBySearch(GoodsMode _goodsMode)
    {
        // Merges two kinds of match for SearchStr: goods whose own name contains it, and goods
        // linked to any category whose name contains it through style, space, goods_type or brand.
        // Name matches come first, then category matches in the order found, with no goods_id
        // repeated across the two groups.
        var sqliteOPBase = new SqliteOPBase(true);
        var sqlC_feature = new SQLiteCommand(sqliteOPBase._connection);
        //分类名字搜索
        var sm_Features = sqliteOPBase._connection.Query<model_goods>("select * from model_goods where name like ? and status > 0", "%" + _goodsMode.SearchStr + "%");
        var temptypes = sqliteOPBase._connection.Query<model_category>("select * from model_category where category_name like ? and status > 0", "%" + _goodsMode.SearchStr + "%");
        List<model_goods> ResultGoods = new List<model_goods>();

        // Each matched category runs four goods queries, so the work grows with the number of
        // categories whose names match.
        for (int i = 0; i < temptypes.Count; i++)
        {
            //风格匹配
            sqlC_feature.CommandText = "select * from model_goods where style like '%" + temptypes[i].category_id.ToString() + "%' and status > 0";
            // like also matches the id inside a longer one (1 in 12), so only whole list entries are kept.
            var list1 = sqlC_feature.ExecuteQuery<model_goods>().FindAll(g => g.style.Split(',').Contains(temptypes[i].category_id.ToString()));
            ResultGoods = AddGoods(ResultGoods, list1);
            //空间匹配
            sqlC_feature.CommandText = "select * from model_goods where space like '%" + temptypes[i].category_id.ToString() + "%' and status > 0";
            // Same whole-entry check as for style, applied to the comma-separated space list.
            var list2 = sqlC_feature.ExecuteQuery<model_goods>().FindAll(g => g.space.Split(',').Contains(temptypes[i].category_id.ToString()));
            ResultGoods = AddGoods(ResultGoods, list2);
            //分类匹配
            sqlC_feature.CommandText = "select * from model_goods where goods_type = " + temptypes[i].category_id.ToString() + " and status > 0";
            // goods_type and brand hold a single value, so plain equality is enough and no extra
            // filtering is needed.
            var list3 = sqlC_feature.ExecuteQuery<model_goods>();
            ResultGoods = AddGoods(ResultGoods, list3);
            //品牌匹配
            sqlC_feature.CommandText = "select * from model_goods where brand = " + temptypes[i].category_id.ToString() + " and status > 0";
            var list4 = sqlC_feature.ExecuteQuery<model_goods>();
            ResultGoods = AddGoods(ResultGoods, list4);
        }

        // Name matches keep their place, and category matches are appended only when their
        // goods_id is not already among them.
        sm_Features = AddGoods(sm_Features, ResultGoods);

        sqliteOPBase._connection.Close();
        return sm_Features;
    }

    /// <summary>
    /// Returns a new list: all of list0, then each item of list1 whose goods_id is not in list0,
    /// and neither input is changed. Only list0 is checked, so repeats inside list1 survive; list0
    /// ids [1, 2] with list1 ids [2, 3, 3] give [1, 2, 3, 3].
    /// </summary>
    private List<model_goods> AddGoods(List<model_goods> list0, List<model_goods> list1)
    {
        List<model_goods> helpList = new List<model_goods>();
        helpList.AddRange(list0);
        for (int i = 0; i < list1.Count; i++)
        {
            bool isHas = false;
            for (int j = 0; j < list0.Count; j++)
            {
                if (list1[i].goods_id == list0[j].goods_id)
                {
                    isHas = true;
                    break;
                }
            }

            if (!isHas)
            {
                helpList.Add(list1[i]);
            }
        }

        return helpList;
    }


    /// <summary>
    /// 根据分类路径获取商品列表
    /// </summary>
    /// <returns></returns>
    public List<model_goods> GetGoodsListByTypePath(string str)
    {

        List<model_goods> typePathGoods = new List<model_goods>();
        var sqliteOPBase = new SqliteOPBase(true);
        var sqlC_feature = new SQLiteCommand(sqliteOPBase._connection);
        // str is bound as a parameter and wrapped in %, so it matches any category whose path
        // contains it anywhere, not only at the start.
        sqlC_feature.CommandText = "select * from model_category where category_path like ? and status > 0";
        sqlC_feature.Bind("%" + str + "%");
        var sm_Features = sqlC_feature.ExecuteQuery<model_category>();
        List<int> ids = new List<int>();
        for (int i = 0; i < sm_Features.Count; i++)
        {
            ids.Add(sm_Features[i].category_id);
        }

        var sqc1 = sqliteOPBase._connection.Table<model_goods>();
        if (sqc1 != null)
        {
            foreach (var goods in sqc1)
            {
                // Unlike most reads here, this one keeps goods with status 0 as well, and goods
                // are matched on their goods_type against the matched category ids.
                if (goods.status >= 0 && ids.Contains(goods.goods_type))
                {
                    typePathGoods.Add(goods);
                }
            }
        }
        sqliteOPBase._connection.Close();
        return typePathGoods;
    }
    /// <summary>
    /// 根据指定的id列表获取分类列表
    /// </summary>
    /// <param name="ids">分类Id</param>
    /// <returns></returns>
    public List<model_category> GetCategoryByIds(List<int> ids)
    {
        List<model_category> categoryParents = new List<model_category>();
        var sqliteOPBase = new SqliteOPBase(true);

        // Walks the whole category table and keeps active rows whose id is in ids, in table order;
        // repeated ids in the input do not add repeated rows.
        var sqc1 = sqliteOPBase._connection.Table<model_category>();

        if (sqc1 != null)
        {
            foreach (var category in sqc1)
            {
                if (ids.Contains(category.category_id) && category.status > 0)
                {
                    categoryParents.Add(category);
                }
            }
        }


        sqliteOPBase._connection.Close();
        return categoryParents;
    }



    /// <summary>
    /// 根据父节点获取列表
    /// </summary>
    /// <param name="parentId">父类Id</param>
    /// <returns></returns>
    public List<model_category> GetCategoryByParentId_C(int parentId)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // Only direct children whose parentid equals parentId are returned; deeper descendants are
        // not.
        var query = $"select * from model_category where parentid = {parentId}" + " and  status > 0";
        List<model_category> categoryParents = sqliteOPBase._connection.Query<model_category>(query);
        sqliteOPBase._connection.Close();
        return categoryParents;
    }

    /// <summary>
    /// 根据父节点获取列表
    /// </summary>
    /// <param name="parentId">父类Id</param>
    /// <returns></returns>
    public List<int> GetCategorysByParentId(int parentId)
    {
        // Same direct-children query as GetCategoryByParentId_C, reduced to category ids.
        var sqliteOPBase = new SqliteOPBase(true);
        var query = $"select * from model_category where parentid = {parentId}" + " and  status > 0";
        List<model_category> categoryParents = sqliteOPBase._connection.Query<model_category>(query);
        sqliteOPBase._connection.Close();
        List<int> lists = new List<int>();
        for (int i = 0; i < categoryParents.Count; i++)
        {
            lists.Add(categoryParents[i].category_id);
        }
        return lists;
    }

    /// <summary>
    /// 根据父节点列表获取子类节点
    /// </summary>
    /// <param name="parentIds">父类Id</param>
    /// <returns></returns>
    public List<int> GetCategoryByParentId(List<int> parentIds)
    {
        // For each active category listed in parentIds, collects every active category whose
        // category_path starts with that category's path, which includes the category itself, and
        // keeps each id once in the order found.
        List<int> lists_ = new List<int>();

        var sqliteOPBase = new SqliteOPBase(true);

        var sqc1 = sqliteOPBase._connection.Table<model_category>();

        if (sqc1 != null)
        {
            foreach (var category in sqc1)
            {
                if (parentIds.Contains(category.category_id))
                {
                    if (category.status > 0)
                    {
                        // A new command is created for each matched parent while the table is
                        // still being enumerated on the same connection.
                        var sqlC_feature = new SQLiteCommand(sqliteOPBase._connection);
                        sqlC_feature.CommandText = "select * from model_category where category_path like ? and status > 0";
                        // Only a trailing % is added, so this is a prefix match on the parent's
                        // path, unlike the contains match in GetGoodsListByTypePath.
                        sqlC_feature.Bind(category.category_path + "%");
                        var lists = sqlC_feature.ExecuteQuery<model_category>();
                        for (int i = 0; i < lists.Count; i++)
                        {
                            if (!lists_.Contains(lists[i].category_id))
                            {
                                lists_.Add(lists[i].category_id);
                            }
                        }
                    }
                }
            }
        }

        sqliteOPBase._connection.Close();
        return lists_;
    }
    /// <summary>
    /// 写入或替换方案房间数据
    /// </summary>
    /// <param name="t"></param>
    public void RefreshSampleRoomTable(model_sample_room t)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // INSERT OR REPLACE replaces any existing row with the same primary key and inserts the
        // row otherwise; Commit runs before Close.
        sqliteOPBase._connection.InsertOrReplace(t);
        sqliteOPBase._connection.Commit();
        sqliteOPBase._connection.Close();
    }

    /// <summary>
    /// 写入或替换方案数据
    /// </summary>
    /// <param name="t"></param>
    public void RefreshSampleTable(model_sample t)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // Same write pattern as RefreshSampleRoomTable, applied to the sample table.
        sqliteOPBase._connection.InsertOrReplace(t);
        sqliteOPBase._connection.Commit();
        sqliteOPBase._connection.Close();
    }
    /// <summary>
    /// 从数据库中移除方案
    /// </summary>
    /// <param name="sampleId"></param>
    public void DeleteSample(int sampleId)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // Both lookups ignore status, and only the first room row and the first sample row with
        // this sample_id are deleted; any other rooms of the same sample stay in the table.
        var query = $"select * from model_sample_room where sample_id = {sampleId}";
        List<model_sample_room> list = sqliteOPBase._connection.Query<model_sample_room>(query);

        var query1 = $"select * from model_sample where sample_id = {sampleId}";
        List<model_sample> list1 = sqliteOPBase._connection.Query<model_sample>(query1);
        if (list.Count > 0)
        {
            sqliteOPBase._connection.Delete(list[0]);
        }
        if (list1.Count > 0)
        {
            sqliteOPBase._connection.Delete(list1[0]);
        }
        sqliteOPBase._connection.Commit();
        sqliteOPBase._connection.Close();
    }
    /// <summary>
    /// 从数据库中移除方案房间
    /// </summary>
    /// <param name="sampleroomId"></param>
    public void DeleteSampleroom(int sampleroomId)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // Deletes the first room with this sample_room_id, whatever its status; nothing happens
        // when there is none, although Commit still runs.
        var query = $"select * from model_sample_room where sample_room_id = {sampleroomId}";
        List<model_sample_room> list = sqliteOPBase._connection.Query<model_sample_room>(query);


        if (list.Count > 0)
        {
            sqliteOPBase._connection.Delete(list[0]);
        }

        sqliteOPBase._connection.Commit();
        sqliteOPBase._connection.Close();
    }

    /// <summary>
    /// 刷新数据库表
    /// </summary>
    /// <param name="list">数据列表</param>
    public void InsertOrReplace<T>(List<T> list)
    {
        // A null or empty list returns before any connection is opened; otherwise each item is
        // written on its own and a single Commit follows.
        if (list == null || list.Count == 0) return;
        var sqliteOPBase = new SqliteOPBase(true);
        foreach (var l in list)
        {
            sqliteOPBase._connection.InsertOrReplace(l);
        }
        sqliteOPBase._connection.Commit();
        sqliteOPBase._connection.Close();
    }

    /// <summary>
    /// Single-object form of the same write; unlike the list overload, it has no null check before
    /// the connection opens.
    /// </summary>
    public void InsertOrReplace<T>(T t)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        sqliteOPBase._connection.InsertOrReplace(t);
        sqliteOPBase._connection.Commit();
        sqliteOPBase._connection.Close();
    }


    /// <summary>
    /// 根据数据库ID获取数据
    /// <param name="id">数据id</param>
    /// </summary>
    public model_sample GetSampleById_S(int id)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // Returns the first active sample with this sample_id, or null.
        var query = $"select * from model_sample where sample_id = {id}" + " and  status > 0";
        List<model_sample> list = sqliteOPBase._connection.Query<model_sample>(query);
        sqliteOPBase._connection.Close();
        if (list.Count > 0)
        {
            return list[0];
        }
        return null;
    }

    /// <summary>
    /// 获取方案数据列表
    /// <returns></returns>
    /// </summary>
    public List<model_sample> GetSampleList_S(bool boutiqued = false)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // Only samples that are neither drawings nor presets; boutiqued adds boutique > 0 to that
        // same filter.
        var query = "select * from model_sample where is_draw = 0 and is_preset = 0 and  status > 0" ;
        if (boutiqued)
        {
            query = "select * from model_sample where is_draw = 0 and is_preset = 0 and boutique > 0 and  status > 0";
        }
        List<model_sample> list = sqliteOPBase._connection.Query<model_sample>(query);
        sqliteOPBase._connection.Close();
        return list;
    }
    /// <summary>
    /// 获取单个房间
    /// </summary>
    /// <param name="id">数据id</param>
    public model_house GetHouseById_S(int id)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // Returns the first active house with this house_id, or null.
        var query = $"select * from model_house where house_id = {id}" + " and  status > 0";
        List<model_house> list = sqliteOPBase._connection.Query<model_house>(query);
        sqliteOPBase._connection.Close();
        if (list.Count > 0)
        {
            return list[0];
        }
        return null;
    }

    /// <summary>
    /// 获取单个方案
    /// </summary>
    /// <param name="id">数据id</param>
    public model_sample_room GetSampleRoomById_S(int id)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // Looks up by sample_room_id, unlike GetSampleRoomBySampleId, which looks up by sample_id.
        var query = $"select * from model_sample_room where sample_room_id = {id}" + " and  status > 0";
        List<model_sample_room> list = sqliteOPBase._connection.Query<model_sample_room>(query);
        sqliteOPBase._connection.Close();
        if (list.Count > 0)
        {
            return list[0];
        }
        return null;
    }
    /// <summary>
    /// 获取单个方案
    /// </summary>
    /// <param name="id">数据id</param>
    public model_sample_room GetSampleRoomByIdPefab(int id, bool prefab = false)
    {
        // Returns the first active room in table order whose sample_id equals id, or null when
        // there is none.
        model_sample_room list = null;
        var sqliteOPBase = new SqliteOPBase(true);
        var sqc1 = sqliteOPBase._connection.Table<model_sample_room>();
        if (sqc1 != null)
        {
            foreach (var sampleRoom in sqc1)
            {
                if (sampleRoom.sample_id == id && sampleRoom.status > 0)
                {
                    if (prefab)
                    {
                        list = sampleRoom;
                        break;
                    }
                    else
                    {
                        list = sampleRoom;
                        break;
                    }

                }
            }
        }
        sqliteOPBase._connection.Close();
        return list;
    }
    /// <summary>
    /// 通过方案id获取模型配置数据
    /// <param name="sampleId">方案id</param>
    /// </summary>
    public List<model_sample_room_config> GetSampleRoomCfgBy(int sampleId)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // Config rows are not filtered by status, so every row with this sample_id is returned.
        var query = $"select * from model_sample_room_config where sample_id = {sampleId}";
        List<model_sample_room_config> list = sqliteOPBase._connection.Query<model_sample_room_config>(query);
        sqliteOPBase._connection.Close();
        return list;
    }

    /// <summary>
    /// 获取本人的Smodel数据
    /// </summary>
    public List<model_sample_room> GetSampleRoomMyDB()
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // Active rooms flagged is_mine = 1.
        var query = $"select * from model_sample_room where is_mine = 1 and status > 0";
        List<model_sample_room> list = sqliteOPBase._connection.Query<model_sample_room>(query);
        sqliteOPBase._connection.Close();
        return list;
    }

    /// <summary>
    /// 获取我的房间
    /// </summary>
    /// <returns></returns>
    public List<model_sample_room> GetMyHouse()
    {
        List<model_sample_room> model_Sample_Rooms = new List<model_sample_room>();
        // Returns an empty list, without opening a connection, when the token fails IsValid or the
        // account type is 200.
        if (!UserDataMgr.Token.IsValid() || UserDataMgr.PlayerMemory.accountType == 200)
        {
            return model_Sample_Rooms;
        }
        var sqliteOPBase = new SqliteOPBase(true);
        //是图纸方案才会保存
        var query = "select * from model_sample where status > 0 and is_draw = 1 and member_id = " + UserDataMgr.PlayerMemory.accountId;
        List<model_sample> model_Samples = sqliteOPBase._connection.Query<model_sample>(query);
        for (int i = 0; i < model_Samples.Count; i++)
        {
            string query2 = $"select * from model_sample_room where sample_id = {model_Samples[i].sample_id} and status > 0";
            List<model_sample_room> model_Sample_Rooms1 = sqliteOPBase._connection.Query<model_sample_room>(query2);
            model_Sample_Rooms.AddRange(model_Sample_Rooms1);

        }
        sqliteOPBase._connection.Close();
        return model_Sample_Rooms;
    }
    /// <summary>
    /// 通过方案id获取户型配置数据
    /// <param name="houseId">房屋id</param>
    /// </summary>
    public List<model_house_room> GetHouseRoomCfgBy(int houseId)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // House room rows are not filtered by status.
        var query = $"select * from model_house_room where house_id = {houseId}";
        List<model_house_room> list = sqliteOPBase._connection.Query<model_house_room>(query);
        sqliteOPBase._connection.Close();
        return list;
    }

    /// <summary>
    /// 获取默认房型数据
    /// </summary>
    /// <returns></returns>
    public List<model_house> GetHousePreset()
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // Active houses flagged as presets.
        var query = "select * from model_house where is_preset = 1 and status > 0";
        List<model_house> list = sqliteOPBase._connection.Query<model_house>(query);
        sqliteOPBase._connection.Close();
        return list;
    }

    /// <summary>
    /// 通过sampleId获取模型配置数据
    /// <param name="sampleId">方案id</param>
    /// </summary>
    public List<model_sample_room> GetSampleRoomListBySampleId(int sampleId)
    {
        var sqliteOPBase = new SqliteOPBase(true);
        // All active rooms of the sample; GetSampleRoomBySampleId below returns only the first of
        // the same set, or null.
        var query = $"select * from model_sample_room where sample_id = {sampleId}" + " and status > 0";
        List<model_sample_room> list = sqliteOPBase._connection.Query<model_sample_room>(query);
        sqliteOPBase._connection.Close();
        return list;
    }
    /// <summary>
    /// 通过sampleId获取模型配置数据
    /// <param name="sampleId">方案id</param>
    /// </summary>
    public model_sample_room GetSampleRoomBySampleId(int sampleId)
    {
       
        var sqliteOPBase = new SqliteOPBase(true);
        var query = $"select * from model_sample_room where sample_id = {sampleId}" + " and status > 0";
        List<model_sample_room> list = sqliteOPBase._connection.Query<model_sample_room>(query);
        sqliteOPBase._connection.Close();
        if (list.Count>0)
        {
            return list[0];
        }

        return null;
    }


    /// <summary>
    /// 通过户型id获取预设方案配置数据
    /// <param name="houseId">户型id</param>
    /// </summary>
    public model_sample GetPreHouseSample(int houseId)
    {
        // Walks the sample table and returns the first active preset sample of this house, or
        // null; status >= 1 is the same test as status > 0 for an integer.
        model_sample list = null;

        var sqliteOPBase = new SqliteOPBase(true);
        var sqc1 = sqliteOPBase._connection.Table<model_sample>();
        if (sqc1 != null)
        {
            foreach (var sample in sqc1)
            {
                if (sample.status >= 1 && sample.is_preset && sample.house_id == houseId)
                {
                    list = sample;
                    break;
                }
            }
        }
        sqliteOPBase._connection.Close();

        return list;


    }

    /// <summary>
    /// 通过户型id获取预设方案配置数据
    /// <param name="houseId">户型id</param>
    /// </summary>
    public List<model_sample_room> GetSampleRoomPresetByHouseId(int houseId,bool isList = false)
    {
        // Finds the first active preset sample of the house, then returns its active rooms with
        // is_mine == 0; with isList false the list holds at most one room, and it is empty when
        // there is no preset sample.
        model_sample list = null;

        List<model_sample_room> sList = new List<model_sample_room>();
        var sqliteOPBase = new SqliteOPBase(true);
        var query = $"select * from model_sample where house_id = {houseId}" + " and status > 0";
        List<model_sample> slist =
            sqliteOPBase._connection.Query<model_sample>(query);

        foreach (var sample in slist)
        {
            if (sample.is_preset)
            {
                list = sample;
                break;
            }
        }
        // With no preset sample the connection is closed and an empty list is returned, never
        // null.
        if (list == null)
        {
            sqliteOPBase._connection.Close();
            return sList;
        }
        var query1 = $"select * from model_sample_room where sample_id = {list.sample_id}" + " and status > 0";
        List<model_sample_room> sRLists = sqliteOPBase._connection.Query<model_sample_room>(query1);

        foreach (var sr in sRLists)
        {
            if (sr.is_mine == 0)
            {
                sList.Add(sr);
                if (isList == false)
                {
                    break;
                }
            }
        }

        sqliteOPBase._connection.Close();
        return sList;


    }
    /// <summary>
    /// 获取可进行筛选分类的id列表
    /// </summary>
    /// <returns></returns>
    public List<int> GetGoodsCategoryBuildingType()
    {
        // Same lookup as GetGoodsCategoryType, under the "goodsJcCategory" config name.
        return GetGoodsCategoryType("goodsJcCategory");
    }
    /// <summary>
    /// 获取可进行筛选分类的id列表
    /// </summary>
    /// <returns></returns>
    public List<int> GetGoodsCategoryFurnitrueType()
    {
        // Same lookup under the "goodsJJCategory" config name.
        return GetGoodsCategoryType("goodsJJCategory");
    }

}

/// <summary>
/// Holds a sample, one sample room and an optional house together in one object; the constructor
/// stores the three values as given, and the house is null when it is left out.
/// </summary>
public class MsgBody_Sample
{
    public model_sample ms { get; set; }
    public model_sample_room msr { get; set; }

    public model_house mh { get; set; }
    public MsgBody_Sample(model_sample _ms, model_sample_room _msr, model_house _mh = null)
    {
        ms = _ms;
        msr = _msr;
        mh = _mh;
    }
}
