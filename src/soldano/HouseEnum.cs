using UnityEngine;

namespace soldano
{
    /// <summary>
    /// No members; it only serves as a placeholder type.
    /// </summary>
    public class HouseEnum :MonoBehaviour
    {
    }
    

    
}
