/*
 * Names a house GameObject and links it to a J_House. Inited appends the house id to the name and
 * writes that name into the house's softName, which J_House.AddRoom later checks to update the
 * house instead of recreating it.
 */
using UnityEngine;

namespace soldano
{
    public class HouseX : MonoBehaviour
    {
        public string houseName;
        public Vector3 center;
        public J_House house;
        public void Init(string name, Vector3 _center)
        {
            this.houseName = name;
            center = _center;
            if (gameObject)
            {
                this.gameObject.name = name;
            }
        }

        public void Inited(J_House j_House)
        {
            house = j_House;
            if (gameObject)
            {
                this.gameObject.name += house.houseId;
            }
            this.houseName = this.gameObject.name;
            j_House.softName = houseName;
        }

        public void UpdateHouse(J_House j_House)
        {
            this.house = j_House;
        }
    }
}
