/*
 * Base component for room panels. It holds panel identity, room and layer data, makes configured
 * GameObjects, ensures a MeshFilter and MeshRenderer exist, and installs a mesh on both the filter
 * and the collider.
 */
using UnityEngine;

namespace soldano
{
    public abstract class RoomPart : MonoBehaviour //墙面基类
    {
        public string PartName; //板材名称
        public long WallID; //所属墙体ID
        public string Layer; //图层
        public long RoomId { get; set; } //所属房间Id
        public string RoomName { get; set; } //所属房间名称
        public PartType Type { get; set; } //类型
        public long ID { get; set; } //自身id

        public abstract void Init(RoomPart rBase);

        //生成游戏对象
        protected GameObject CreateGameObject(string name = "")
        {
            var go = new GameObject();

            // An empty name leaves Unity's default object name.
            if (name != "")
                go.name = name;
            go.transform.position = Vector3.zero;
            go.transform.localScale = Vector3.one;

            if(GameObjectEx.IsValid(Layer))
                go.layer = LayerMask.NameToLayer(Layer);
            return go;
        }

        //游戏对象添加组件
        protected void AddCommpent()
        {
            // Each component is added only if missing, so repeated calls add nothing.
            if (!gameObject.GetComponent<MeshFilter>())
                gameObject.AddComponent<MeshFilter>();

            if (!gameObject.GetComponent<MeshRenderer>())
                gameObject.AddComponent<MeshRenderer>();
        }

        public abstract void Create(PartType type);

        protected void CreateMesh(Mesh mesh)
        {
            // Works on a copy, so BoxUV leaves the caller's mesh untouched, and the filter and
            // collider share that copy. A MeshFilter must already be present, as AddCommpent
            // provides.
            var m = Instantiate(mesh);
            UVMapper.BoxUV(m, gameObject.transform);
            gameObject.GetComponent<MeshFilter>().sharedMesh = m;

            var mc = gameObject.GetComponent<MeshCollider>();
            if(!mc)
                mc = gameObject.AddComponent<MeshCollider>();
            mc.sharedMesh = m;
        }
    }
}
