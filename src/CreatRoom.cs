/*
 * Loads a house description from a text file under streaming assets when the scene starts, parses
 * it as JSON into a J_House, and builds scene objects from it. The result is a root object
 * carrying HouseX, one child per room with a floor and a ceiling, and one wall object per wall.
 * CreateHouse registers the house in HouseLib and prepares its corners before any room or wall is
 * built. The longer UpdateHouse overload finds an existing root by softName and adds only the
 * given pieces under it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class CreatRoom : MonoBehaviour
{

    private string jsons = "";
    // Start is called before the first frame update
    void Start()
    {
        // The raw text is logged before parsing, so it appears in the log even if JsonMapper fails
        // on it.
        string jsons = ReadFile(Application.streamingAssetsPath + "/1527304865859.txt");
        Debug.Log(jsons);
        soldano.J_House house = LitJson.JsonMapper.ToObject<soldano.J_House>(jsons);
        CreateHouse(house);
    }

    public static void CreateHouse(soldano.J_House house, Transform parent = null)
    {
        // A plain substring test: with houseId 12, a softName of "house12" or "house120" both
        // cause the house to be skipped.
        if (house.softName.Contains(house.houseId.ToString()))
        {
            return;
        }
        // Dictionary.Add throws on an id that is already registered, so building the same id twice
        // stops here.
        HouseLib.Instance.AddHouse(house);
        // The rooms and walls below look up their house and read the corners from its Xcorners.
        house.rooms.ForEach(r => r.houseId = house.houseId);
        house.UpdateX();
        GameObject game = new GameObject();
        game.AddComponent<soldano.HouseX>().Init(house.softName, house.GetHouseCenter());
        // With a null parent the root stays at the top level of the scene.
        game.transform.SetParent(parent);//这就是需要改变的参数
        game.name = house.softName;
        CreateRoom(house, game.transform);
        CreateWall(house, game.transform);
        // Called only after every room and wall sits under the root.
        game.GetComponent<soldano.HouseX>().Inited(house);
    }

    public static void UpdateHouse(soldano.J_House house, Transform parent = null)
    {
        GameObject game = null;
        // With no parent the whole scene is searched by name; otherwise only the parent's children
        // are checked, and a miss leaves game null.
        if (parent == null)
        {
            game = GameObject.Find(house.softName);
        }
        else
        {
            if (parent.Find(house.softName) != null)
                game = parent.Find(house.softName).gameObject;
        }
        if (game == null || game.GetComponent<soldano.HouseX>() == null)
        {
            Debug.Log("创建出错！");
            return;
        }
        soldano.J_House jHouse = game.GetComponent<soldano.HouseX>().house;
    }

    public static void UpdateHouse(soldano.J_House house, Transform parent, soldano.J_Room j_Room, List<soldano.J_Wall> j_Walls)
    {
        GameObject game = null;
        if (parent == null)
        {
            game = GameObject.Find(house.softName);
        }
        else
        {
            if (parent.Find(house.softName) != null)
                game = parent.Find(house.softName).gameObject;
        }
        if (game == null || game.GetComponent<soldano.HouseX>() == null)
        {
            Debug.Log("创建出错！");
            return;
        }
        soldano.J_House jHouse = game.GetComponent<soldano.HouseX>().house;
        // A null room builds every room, while for walls a null list builds every wall and an
        // empty list builds none.
        CreateRoom(house, game.transform, j_Room);
        CreateWall(house, game.transform, j_Walls);
        game.GetComponent<soldano.HouseX>().UpdateHouse(house);
    }

    private static void CreateRoom(soldano.J_House house, Transform parent = null, soldano.J_Room j_Room = null)
    {
        List<soldano.J_Room> j_Rooms = new List<soldano.J_Room>();
        if (j_Room != null)
        {
            j_Rooms.Add(j_Room);
        }
        if (j_Rooms.Count == 0)
        {
            // Without a single room from the caller, every room of the house is built.
            j_Rooms = house.rooms;
        }
        //房间组合
        for (int i = 0; i < j_Rooms.Count; i++)
        {
            GameObject game = new GameObject();
            game.AddComponent<soldano.Room>().Init(j_Rooms[i]);
            game.name = game.GetComponent<soldano.Room>().roomName;
            game.transform.parent = parent;
            GameObject floor = game.GetComponent<soldano.Room>().CreateFloor();
            GameObject ceiling = game.GetComponent<soldano.Room>().CreateCeil(3f);

            // Floor and ceiling become children of the room object, so they move and are destroyed
            // with it.
            floor.transform.parent = game.transform;
            ceiling.transform.parent = game.transform;
        }
    }
    private static void CreateWall(soldano.J_House house, Transform parent = null, List<soldano.J_Wall> j_Walls = null)
    {
        List<soldano.J_Wall> walls = new List<soldano.J_Wall>();
        if (j_Walls != null)
        {
            // The caller's walls are copied into a new list, whereas the fallback below uses the
            // house's own list.
            walls.AddRange(j_Walls);
        }
        // A null list falls back to all walls of the house.
        if (j_Walls == null)
        {
            walls = house.walls;
        }
        //创建墙壁
        for (int i = 0; i < walls.Count; i++)
        {
            // Both ends come from Xcorners by corner id, so UpdateX must have filled it first.
            Vector3 vector3 = house.Xcorners[walls[i].c1_id];
            Vector3 vector4 = house.Xcorners[walls[i].c2_id];

            // The argument order is swapped for the second call, so each end of the wall gets its
            // own side angle.
            Vector2 side1 = house.GetCornerSideAngle(walls[i].c1_id, walls[i].c2_id);
            Vector2 side2 = house.GetCornerSideAngle(walls[i].c2_id, walls[i].c1_id);

            soldano.Wall wall = soldano.Wall.CreateWall(walls[i].id, vector3, vector4, side1, side2, walls[i].width, walls[i].height, 0.02f, 0.12f);
            wall.gameObject.transform.parent = parent;
        }
    }

    private string ReadFile(string FileName)
    {
        String[] AllLine = File.ReadAllLines(FileName);//读取txt的每一行到数组
        string str = "";
        for (int i = 0; i < AllLine.Length; i++)
        {
            str += AllLine[i];
            // Each line is followed by "\n", so lines "a" and "b" become "a\nb\n" whatever line
            // endings the file had.
            str += "\n";
        }
        return str;
    }
}
