// Stand-in for the 3D Outline effect component (namespace Zalrerix, the one Graphic3DHelper
// imports), written from the callers in src/, which add, find and destroy it on area objects and
// use nothing else of it. It is a renderer effect, so it draws nothing.
using UnityEngine;

namespace Zalrerix
{
    public class Outline : MonoBehaviour
    {
    }
}
