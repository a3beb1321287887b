/// <summary>
/// What a click in the 3D view picks (TransfromMgr's "SRSelectClickDetect").
/// </summary>
public enum SRSelectMode
{
    None,
    Floor,
    Wall,
    Furniture,
}
