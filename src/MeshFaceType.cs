/// <summary>
/// The room face a texture goes on; Room.GetKeyBy gives each its own key range.
/// </summary>
public enum MeshFaceType
{
    baseboard,
    Wall,
    wallFloor,
}
