using System.Collections;

/// <summary>
/// Plan data (Corner, Wall, Room) that ApartmentMgr saves as key/value snapshots.
/// </summary>
public interface IToDictionary
{
    IDictionary ToDictionary();
}
