/*
 * Rewrites qualifying meshes under the combine roots so they share one texture atlas and one
 * material. A first pass collects the texture of each accepted mesh in hierarchy order, and
 * PackTextures builds the atlas from them. A second pass walks the same hierarchy in the same
 * order, cloning each accepted mesh and remapping its UVs into the atlas rectangle at the matching
 * index. Both passes must accept exactly the same meshes in the same order, or a mesh receives
 * another mesh's rectangle.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshCombiner : MonoBehaviour
{
    public GameObject[] m_CombineRoots;

    public bool m_CombineOnStart;
    public Material m_CombinedMatLow;
    public Material m_CombinedMatHigh;
    private Material m_CombinedMat;

    private Shader diffuseShader;
    private Shader vertexlitShader;
    private Shader unlitShader;
    private Shader funkyShader;

    private Shader alphaBlendShader;

    /// <summary>
    /// The inspector value applies at high quality; medium and low quality overwrite it with 1024
    /// and 512.
    /// </summary>
    public int m_MaxAtlasResolution = 2048;

    // Use this for initialization
    void Start()
    {
        if (m_CombineOnStart)
        {
            CloneAndAtlasMeshes();
        }
    }

    bool ShouldCombineMeshFilter(MeshFilter mesh, bool alpha)
    {
        // Shaders are looked up by name once and then cached.
        if (vertexlitShader == null) vertexlitShader = Shader.Find("Custom/SimpleVertexLit");
        if (diffuseShader == null) diffuseShader = Shader.Find("Custom/MergedMobile");

        // Meshes without a renderer, or tagged DontCombine, are left alone.
        if (mesh != null &&
        mesh.sharedMesh != null &&
        mesh.GetComponent<Renderer>() != null &&
        mesh.gameObject.tag != "DontCombine")
        {
            if (alpha)
            {
                if (mesh.GetComponent<Renderer>().sharedMaterial.shader == alphaBlendShader &&
                mesh.GetComponent<Renderer>().sharedMaterial.mainTexture != null)
                {
                    return true;
                }
            }
            else
            {
                // Opaque meshes qualify only when their material uses one of the two cached
                // shaders and has a main texture.
                if (mesh.GetComponent<Renderer>().sharedMaterial.shader == diffuseShader ||
                mesh.GetComponent<Renderer>().sharedMaterial.shader == vertexlitShader)
                {
                    if (mesh.GetComponent<Renderer>().sharedMaterial.mainTexture != null)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }


    public void CloneAndAtlasMeshes()
    {
        List<Texture2D> textures = new List<Texture2D>();
        List<MeshFilter> meshFilters = new List<MeshFilter>();
        List<int> vertexCounts = new List<int>();

        Material originalMaterial = null;

        foreach (GameObject GO in m_CombineRoots)
        {
            MeshFilter[] opaqueSubMeshFilters = GO.GetComponentsInChildren<MeshFilter>(true);

            foreach (MeshFilter opaqueMesh in opaqueSubMeshFilters)
            {
                if (ShouldCombineMeshFilter(opaqueMesh, false))
                {
                    meshFilters.Add(opaqueMesh);
                    // Textures and filters are appended together, so index i in textures belongs
                    // to the i-th accepted mesh.
                    textures.Add(opaqueMesh.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D);
                    if (originalMaterial == null)
                    {
                        originalMaterial = opaqueMesh.GetComponent<Renderer>().sharedMaterial;
                    }
                    vertexCounts.Add(opaqueMesh.sharedMesh.vertexCount);
                }
            }
        }

        Texture2D atlasOpaque = new Texture2D(1, 1);

        //Atlas texture resolution.
        if (JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Medium)
        {
            m_MaxAtlasResolution = 1024;
        }
        else if (JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Low)
        {
            m_MaxAtlasResolution = 512;
        }

        // PackTextures returns one rectangle per input texture, in input order, and scales
        // textures down if they do not fit the maximum size. Padding is 0, and false leaves the
        // atlas readable.
        Rect[] atlasUVsOpaque = atlasOpaque.PackTextures(textures.ToArray(), 0, m_MaxAtlasResolution, false);
        atlasOpaque.anisoLevel = 0;
        atlasOpaque.filterMode = FilterMode.Point;
        atlasOpaque.wrapMode = TextureWrapMode.Repeat;

        //Switches between lo and hi quality material
        if (JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Low)
        {
            m_CombinedMat = m_CombinedMatLow;
        }
        else
        {
            m_CombinedMat = m_CombinedMatHigh;
        }

        // Assigning the atlas changes the shared material asset itself, so everything using that
        // material picks it up.
        m_CombinedMat.mainTexture = atlasOpaque;

        // Index into atlasUVsOpaque; it advances once per accepted mesh, in the same order as the
        // first pass.
        int atlasdUVreferenceGlobal = 0;
        Dictionary<string, Mesh> GOmeshes = new Dictionary<string, Mesh>();
        int combineRootCount = 0;
        List<GameObject> combinedGameObjects = new List<GameObject>(); // debugging

        foreach (GameObject GO in m_CombineRoots)
        {
            combineRootCount++;
            MeshFilter[] opaqueSubMeshFilters = GO.GetComponentsInChildren<MeshFilter>(true);

            foreach (MeshFilter opaqueMesh in opaqueSubMeshFilters)
            {
                if (ShouldCombineMeshFilter(opaqueMesh, false))
                {
                    combinedGameObjects.Add(opaqueMesh.gameObject);
                    
                    string newMeshName = "jalvibex_" + opaqueMesh.sharedMesh.name;
                    Mesh newMesh;
                    
                    // The mesh is copied so the shared source asset keeps its original UVs; two
                    // filters sharing one mesh each get their own copy.
                    newMesh = Object.Instantiate(opaqueMesh.sharedMesh) as Mesh;
                    newMesh.name = newMeshName;                    

                    Vector2[] originalUVsOpaque = opaqueMesh.sharedMesh.uv;
                    Vector2[] newUVsOpaque = new Vector2[originalUVsOpaque.Length];

                    for (int i = 0; i < newUVsOpaque.Length; i++)
                    {
                        // Example: a rectangle with xMin 0.5 and xMax 0.75, and uv.x 0.4, gives
                        // 0.5 + 0.4 * 0.25 = 0.6. Mathf.Lerp clamps its third argument to 0..1, so
                        // UVs outside that range land on the rectangle's edge.
                        newUVsOpaque[i].x = Mathf.Lerp(atlasUVsOpaque[atlasdUVreferenceGlobal].xMin, atlasUVsOpaque[atlasdUVreferenceGlobal].xMax, originalUVsOpaque[i].x);
                        newUVsOpaque[i].y = Mathf.Lerp(atlasUVsOpaque[atlasdUVreferenceGlobal].yMin, atlasUVsOpaque[atlasdUVreferenceGlobal].yMax, originalUVsOpaque[i].y);
                    }

                    atlasdUVreferenceGlobal++;

                    newMesh.uv = (newUVsOpaque);
                    opaqueMesh.sharedMesh = newMesh;
                    opaqueMesh.GetComponent<Renderer>().sharedMaterial = m_CombinedMat;
                }
            }
        }
        // Lets Unity release assets, such as replaced meshes, that nothing references any more.
        Resources.UnloadUnusedAssets();
    }
}
