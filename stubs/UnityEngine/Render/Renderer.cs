// Stand-in for Unity's Renderer, MeshRenderer, MeshFilter and Projector: they hold materials and meshes, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material m_Material;

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

        /// <summary>As in Unity: the first read replaces the shared material with a copy only this renderer uses.</summary>
        public Material material
        {
            get
            {
                if (m_Material == null || !ReferenceEquals(m_Material.owner, this))
                {
                    var copy = m_Material != null ? new Material(m_Material) : new Material();
                    copy.name = (m_Material != null ? m_Material.name : "Default-Material") + " (Instance)";
                    copy.owner = this;
                    m_Material = copy;
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        /// <summary>The stand-in makes no per-filter copy of the mesh.</summary>
        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    /// <summary>Projector.material is the shared material, as in Unity.</summary>
    public class Projector : Behaviour
    {
        [SerializeField] Material m_Material;
        public Material material { get { return m_Material; } set { m_Material = value; } }
    }
}
