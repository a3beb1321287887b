using UnityEngine;

namespace soldano
{
    /// <summary>
    /// No members; it only serves as a placeholder type.
    /// </summary>
    public class HouseEnum :MonoBehaviour
    {
    }
    

    
    /// <summary>
    /// What a RoomPart or HouseTag stands for; Room.AddRoomBase keeps only walls, floors and roofs.
    /// </summary>
    public enum PartType
    {
        None,
        Wall,
        Floor,
        Roof,
        WallPlane,
        Ceil,
    }

    /// <summary>
    /// Which face of a soldano.Wall a WallPlane is (wType), and how it is edited (EditType).
    /// </summary>
    public enum WallPlaneType
    {
        None,
        Undifferentiated,
        InsidePlane,
        OutSidePlane,
        StartPlane,
        EndPlane,
        BottomPlane,
        TopPlane,
        EditPlane,
        KickingLinePlane,
        KickingLineTopPlane,
        KickingLineBottomPlane,
    }
}
