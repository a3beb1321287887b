/*
 * Shows a room's name in a UI Text; InitRoom also stores the Room and appends its area from
 * GetRoomArea with a square-metre sign.
 */
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class RoomInfo : MonoBehaviour
{
    public Text roomName;
    public RectTransform trans;
    
    public Room room;
    private void Start()
    {
    }

    
    public void SetRoomName(string name)
    {
        roomName.text = name;
    }
    public void InitRoom(Room roomData)
    {
        room = roomData;
        roomName.text = $"{roomData.RoomName}{room.GetRoomArea()}㎡";
    }
}
