// Stand-in for UnityEngine.Shader, Material, Mesh, MeshFilter, Renderer, MeshRenderer, Font and Rigidbody (Unity engine,
// not available here): plain state, nothing is drawn or simulated; mesh bounds and normals are computed for real.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Font : Object
    {
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
            name = source.name;
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get; set; }

        public Color color
        {
            get
            {
                Color c;
                return colors.TryGetValue("_Color", out c) ? c : new Color(1f, 1f, 1f, 1f);
            }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        // Selects the shader pass for immediate-mode (GL) drawing, which draws nothing here.
        public bool SetPass(int pass)
        {
            // This always returns true, whatever the pass index. Unity returns false when the pass
            // cannot be set, and rendering should then be skipped.
            return true;
        }

        internal override Object CloneAsset()
        {
            Material copy = (Material)base.CloneAsset();
            copy.colors = new Dictionary<string, Color>(colors);
            return copy;
        }
    }

    public class Mesh : Object
    {
        Vector3[] meshVertices = new Vector3[0];
        Vector3[] meshNormals = new Vector3[0];
        int[] meshTriangles = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])meshVertices.Clone(); }
            set { meshVertices = (Vector3[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])meshNormals.Clone(); }
            set { meshNormals = (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])meshTriangles.Clone(); }
            set
            {
                // No check is made that each index is inside the vertex array or that the count is
                // a multiple of three. Unity refuses such an array with an error. Here the array
                // is stored as given, and RecalculateNormals later throws on an index out of range
                // while skipping any trailing incomplete triple.
                meshTriangles = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (meshVertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds b = new Bounds(meshVertices[0], Vector3.zero);
            foreach (Vector3 v in meshVertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        // Each vertex gets the normalised sum of the (area-weighted) normals of the triangles around it; clockwise faces the viewer.
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[meshVertices.Length];
            for (int i = 0; i + 2 < meshTriangles.Length; i += 3)
            {
                int a = meshTriangles[i], b = meshTriangles[i + 1], c = meshTriangles[i + 2];
                Vector3 face = Vector3.Cross(meshVertices[b] - meshVertices[a], meshVertices[c] - meshVertices[a]);
                sums[a] += face;
                sums[b] += face;
                sums[c] += face;
            }
            meshNormals = sums.Select(n => n.normalized).ToArray();
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        Material[] slots = new Material[0];
        bool[] owned = new bool[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return slots.Length > 0 ? slots[0] : null; }
            set
            {
                if (slots.Length == 0)
                {
                    slots = new Material[1];
                    owned = new bool[1];
                }
                slots[0] = value;
                owned[0] = false;
            }
        }

        // As in Unity, reading material(s) gives this renderer its own copy of each shared material, once.
        public Material material
        {
            get { return slots.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { return Enumerable.Range(0, slots.Length).Select(Own).ToArray(); }
        }

        Material Own(int i)
        {
            if (slots[i] != null && !owned[i])
            {
                slots[i] = Copy(slots[i]);
                owned[i] = true;
            }
            return slots[i];
        }

        static Material Copy(Material source)
        {
            return new Material(source) { name = source.name + " (Instance)" };
        }

        // World-space box around the mesh of this object's MeshFilter.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.mesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = filter.mesh.bounds;
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f));
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Rigidbody : Component
    {
        public bool freezeRotation { get; set; }
    }
}
