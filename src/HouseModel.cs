using System.Collections.Generic;

/// <summary>
/// Snapshot of the drawn plan (ApartmentMgr.GetDrawHouseModel), used for undo and loaded back by
/// ApartmentMgr.OnHouseLoad. Its JSON names match soldano.J_House's, which LoadRooms relies on.
/// </summary>
public class HouseModel
{
    public List<CornerModel> corners;
    public List<WallModel> walls;
    public List<RoomModel> rooms;
}
