/*
 * Component that tags a GameObject with the house PartType it represents.
 */
using UnityEngine;

namespace soldano
{
    public class HouseTag : MonoBehaviour
    {
        #region Property
        public PartType PartType = PartType.None;
        #endregion
    }
}
