/// <summary>
/// Marks the plan views (Wall2D, CornerHandler, RoomRenderer) that release what they hold when
/// disabled. Nothing is called through it.
/// </summary>
public interface IDispose
{
}
