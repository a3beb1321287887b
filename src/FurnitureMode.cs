/*
 * Holds two goods-category enums nested in a MonoBehaviour that has no behaviour of its own.
 */
using LitJson;
using UnityEngine;

public class FurnitureMode : MonoBehaviour
{
    public enum GoodsType
    {
        /// <summary>
        /// The explicit values give Style=0, Space=1, GoodsType=2, Mat=3, Brand=4, so declaration
        /// order differs from numeric order.
        /// </summary>
        Style, Space, Brand = 4, GoodsType = 2, Mat = 3
    }
    public enum CarefullyChosenGoodsType
    {
        Style, Space, Brand, GoodsType
    }
}
