/*
 * Keeps every registered J_House in one singleton, keyed by houseId.
 */
using System.Collections.Generic;
using UnityEngine;
using soldano;

/// <summary>
/// 大厅数据管理者，保存大厅数据
/// </summary>
public class HouseLib : X_Singleton<HouseLib>
{
    private Dictionary<long, J_House> _houses = new Dictionary<long, J_House>();

    /// <summary>
    /// Returns the live dictionary, so callers can change its contents.
    /// </summary>
    public Dictionary<long, J_House> houses
    {
        get { return _houses; }
    }

    public void AddHouse(J_House j_House)
    {
        _houses.Add(j_House.houseId, j_House);
    }

}
