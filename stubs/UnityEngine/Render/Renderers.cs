// Stand-in for UnityEngine (rendering components): Renderer, MeshRenderer, SpriteRenderer, SortingLayer, MeshFilter, Mesh, TextMesh.

namespace UnityEngine
{
    /// <summary>Draws nothing; keeps whether it is enabled, its materials and its sorting.</summary>
    public class Renderer : Component
    {
        // Replaced whole on every change, never written in place, so a copy of this component never shares changes.
        private Material[] _materials;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        // The first material slot; a renderer that never got one has the engine's default material.
        public Material sharedMaterial
        {
            get { return Slots()[0]; }
            set
            {
                Material[] slots = _materials == null || _materials.Length == 0 ? new Material[1] : (Material[])_materials.Clone();
                slots[0] = value;
                _materials = slots;
            }
        }

        // Reading `material` gives this renderer its own copy of the shared material (once), as Unity does.
        public Material material
        {
            get { return Instanced()[0]; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { return (Material[])Instanced().Clone(); }
            set { _materials = value == null ? null : (Material[])value.Clone(); }
        }

        private Material[] Slots()
        {
            Material[] slots = _materials;
            bool changed = false;
            if (slots == null || slots.Length == 0) { slots = new Material[1]; changed = true; }
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] == null)
                {
                    if (!changed) { slots = (Material[])slots.Clone(); changed = true; }
                    slots[i] = Material.CreateDefault();
                }
            }
            if (changed) _materials = slots;
            return slots;
        }

        private Material[] Instanced()
        {
            Material[] slots = Slots();
            bool changed = false;
            for (int i = 0; i < slots.Length; i++)
            {
                if (!ReferenceEquals(slots[i].instanceOwner, this))
                {
                    if (!changed) { slots = (Material[])slots.Clone(); changed = true; }
                    slots[i] = slots[i].InstanceFor(this);
                }
            }
            if (changed) _materials = slots;
            return slots;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>The project's sorting layers are engine data; only the built-in "Default" layer is known.</summary>
    public struct SortingLayer
    {
        private static readonly SortingLayer[] s_layers = { new SortingLayer("Default", 0, 0) };

        private SortingLayer(string name, int id, int value)
        {
            this.name = name;
            this.id = id;
            this.value = value;
        }

        public string name { get; }
        public int id { get; }
        public int value { get; }

        public static SortingLayer[] layers => (SortingLayer[])s_layers.Clone();
    }

    public class Mesh : Object
    {
        private Vector2[] _uv = new Vector2[0];

        // The MeshFilter this mesh was copied for by MeshFilter.mesh (null for shared meshes).
        internal MeshFilter instanceOwner;

        public Mesh()
        {
        }

        // Returns a copy, as Unity does; assign the array back to change the mesh.
        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        internal Mesh InstanceFor(MeshFilter owner)
        {
            return new Mesh { name = name + " Instance", _uv = (Vector2[])_uv.Clone(), instanceOwner = owner };
        }
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh sharedMesh
        {
            get
            {
                if (_mesh == null) _mesh = new Mesh { name = "Mesh" };
                return _mesh;
            }
            set { _mesh = value; }
        }

        // Reading `mesh` gives this filter its own copy of the shared mesh (once), as Unity does.
        public Mesh mesh
        {
            get
            {
                Mesh shared = sharedMesh;
                if (!ReferenceEquals(shared.instanceOwner, this)) _mesh = shared.InstanceFor(this);
                return _mesh;
            }
            set { _mesh = value; }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public int fontSize { get; set; }
    }
}
