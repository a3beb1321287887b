// Stand-in for UnityEngine's Renderer, MeshRenderer, SpriteRenderer and MeshFilter, written from the
// callers in src/ and the other stand-ins. Nothing is drawn: they hold materials, meshes and settings.
// As in Unity, reading `material(s)` or `mesh` first gives the component its own copy of the shared asset.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] mats = new Material[0];
        // The materials this renderer copied for itself (not kept by Instantiate: a clone copies again).
        readonly HashSet<Material> own = new HashSet<Material>();

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set
            {
                if (mats.Length == 0) mats = new Material[1];
                mats[0] = value;
            }
        }

        public Material material
        {
            get => mats.Length > 0 ? Own(0) : null;
            set
            {
                sharedMaterial = value;
                if (value != null) own.Add(value);
            }
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < mats.Length; i++) Own(i);
                return (Material[])mats.Clone();
            }
            set
            {
                mats = (Material[])value.Clone();
                foreach (var m in mats) if (m != null) own.Add(m);
            }
        }
        Material Own(int i)
        {
            var m = mats[i];
            if (m == null || own.Contains(m)) return m;
            m = new Material(m) { name = m.name + " (Instance)" };
            own.Add(m);
            return mats[i] = m;
        }

        // The world axis-aligned box around what it draws.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds(out bool any);
                return any ? Collider.Transformed(transform.localToWorldMatrix, local.center, local.extents) : new Bounds(transform.position, Vector3.zero);
            }
        }
        internal virtual Bounds LocalBounds(out bool any)
        {
            any = false;
            return default;
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds(out bool any)
        {
            Mesh m = GetComponent<MeshFilter>()?.sharedMesh;
            any = m != null;
            return any ? m.bounds : default;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh shared;
        Mesh own;

        public Mesh sharedMesh { get => shared; set => shared = value; }
        public Mesh mesh
        {
            get
            {
                if (shared == null) shared = own = new Mesh();
                else if (!ReferenceEquals(shared, own))
                {
                    own = Instantiate(shared);
                    own.name = shared.name + " Instance";
                    shared = own;
                }
                return shared;
            }
            set => shared = own = value;
        }
    }
}
