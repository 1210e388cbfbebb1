/*
 * Renders a planar reflection for each camera that draws this water object and pushes its water
 * settings to shaders as global values. When a camera is about to draw the renderer,
 * OnWillRenderObject fetches or builds that camera's render texture, syncs a hidden mirror camera
 * to it, reflects the view across the plane through this object along its up axis, and renders
 * into the texture, which reaches the material through a per-camera property block. A static flag
 * keeps the mirror render from re-entering that path. OnDisable tears down the mirror camera and
 * every texture; both are rebuilt on the next render.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ModularWaterVR : MonoBehaviour
{
    #region Public Variables

    public Texture2D waterMap;
    public Texture2D normalMap;
    public Texture2D fresnelGradient;
    public Texture2D variationTexture;
    public Texture2D waterDepthGradient;

    public Texture2D shorelineTexture;
    public Texture2D detailTexture;

    #endregion
    #region Water Properties

    [Header("Water Properties")]
    public Color refractionColor = new Color(0.34f,0.85f,0.92f,1);
    public float waterScale = 0.0625f;
    [Range(0, 1)]
    public float waveTurbulence = 1.0f;
    [Range(0, 10)]
    public float waveScalePrimary = 1.0f;
    [Range(0, 10)]
    public float waveScaleSecondary = 2.0f;
    public Vector4 waveSpeed = new Vector4(1, 1, -0.25f, -0.25f);

    #endregion
    #region Shading Properties
    [Header("Shading Properties")]
    public bool enableSpecular = true;
    [Range(0, 1)]
    public float specularStrength = 1.0f;
    #endregion
    #region Depth Properties
    [Header("Depth Properties")]
    public bool enableDepth = true;
    [Range(0, 1)]
    public float waterDepthOpacity = 1.0f;
    #endregion
    #region Shoreline Properties
    [Header("Shoreline Properties")]
    public bool enableShoreline = true;
    public Color shorelineColor = new Color(1, 1, 1, 1);
    [Range(0, 10)]
    public float shorelineScale = 0.5f;
    public float shorelineSpeed = 0.375f;
    public float shorelineWaveSpeed = 2;
    #endregion
    #region Detail Properties
    [Header("Detail Properties")]
    public bool enableDetail = true;
    [Range(0, 10)]
    public float detailScale = 0.25f;
    [Range(0, 1)]
    public float detailPerturb = 0.025f;
    [Range(0, 1)]
    public float detailSpecularMask = 1.0f;
    #endregion
    #region Reflection Properties
    [Header("Render Texture Properties")]
    public bool disablePixelLights = true;
    /// <summary>
    /// Side length in pixels of each reflection texture; a stereo camera gets twice this width, so
    /// 256 gives 512 x 256.
    /// </summary>
    public int reflectionTextureSize = 256;
    /// <summary>
    /// The default of -1 sets every bit, so all layers are drawn into the reflection unless
    /// narrowed in the inspector.
    /// </summary>
    public LayerMask reflectLayers = -1;

    /// <summary>
    /// One entry per viewing camera: the texture it reflects into and the property block that binds
    /// that texture to this renderer.
    /// </summary>
    private class ReflectionData
    {
        public RenderTexture texture;
        public MaterialPropertyBlock propertyBlock;
    }

    /// <summary>
    /// Hidden camera shared by all viewing cameras of this instance; it is re-posed before each
    /// reflection render.
    /// </summary>
    private Camera mirrorCamera;
    private Skybox mirrorSkybox;
    /// <summary>
    /// Static, so every instance uses the same id, assigned in Awake.
    /// </summary>
    private static int TexturePropertyID;
    private Dictionary<Camera, ReflectionData> m_Reflections = new Dictionary<Camera, ReflectionData>();

    /// <summary>
    /// Static across all instances, so while any water object is rendering its reflection, every
    /// nested OnWillRenderObject returns at once.
    /// </summary>
    private static bool s_InsideRendering = false;

    static readonly Rect LeftEyeRect  = new Rect(0.0f, 0.0f, 0.5f, 1.0f);
    static readonly Rect RightEyeRect = new Rect(0.5f, 0.0f, 0.5f, 1.0f);
    static readonly Rect DefaultRect  = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
    #endregion

    void Awake()
    {
        // ExecuteInEditMode makes Awake run in the editor too, so the id is ready before the first
        // edit-mode render.
        TexturePropertyID = Shader.PropertyToID("_ReflectionTex");
    }

    /// <summary>
    /// Keywords and values are global, so they reach every material using these names, and the last
    /// instance to call this decides them for all. Specular is only on when enabled with a strength
    /// above zero, shoreline only when enabled with a visible color alpha.
    /// </summary>
    void UpdateWaterProperties()
    {   //Toggles Shader Features

        //Update Specular Properties
        if (enableSpecular && specularStrength > 0)
            Shader.EnableKeyword("SPECULAR_ON");
        else
            Shader.DisableKeyword("SPECULAR_ON");

        //Update Depth Properties
        if (enableDepth)
            Shader.EnableKeyword("DEPTH_ON");
        else
            Shader.DisableKeyword("DEPTH_ON");

        //Update Detail Properties
        if (enableDetail)
            Shader.EnableKeyword("DETAIL_ON");
        else
            Shader.DisableKeyword("DETAIL_ON");

        //Update Shoreline Properties
        if (enableShoreline && shorelineColor.a > 0)
            Shader.EnableKeyword("SHORELINE_ON");
        else
            Shader.DisableKeyword("SHORELINE_ON");

        //Update Variables
        Shader.SetGlobalColor("_Color", refractionColor);
        Shader.SetGlobalFloat("_WaterScale", waterScale);
        Shader.SetGlobalFloat("_WaveTurbulence", waveTurbulence);
        Shader.SetGlobalFloat("_WaveScalePrimary", waveScalePrimary);
        Shader.SetGlobalFloat("_WaveScaleSecondary", waveScaleSecondary);
        Shader.SetGlobalVector("_WaveSpeed", waveSpeed);
        Shader.SetGlobalTexture("_MainTex", waterMap);
        Shader.SetGlobalTexture("_BumpMap", normalMap);
        Shader.SetGlobalTexture("_Fresnel", fresnelGradient);
        Shader.SetGlobalTexture("_Variation", variationTexture);
        Shader.SetGlobalFloat("_Specular", specularStrength);
        Shader.SetGlobalFloat("_DetailScale", detailScale);
        Shader.SetGlobalFloat("_DetailPerturb", detailPerturb);
        Shader.SetGlobalFloat("_DetailSpecularMask", detailSpecularMask);
        Shader.SetGlobalTexture("_DetailTex", detailTexture);
        Shader.SetGlobalColor("_ShoreColor", shorelineColor);
        Shader.SetGlobalFloat("_ShoreScale", shorelineScale);
        Shader.SetGlobalFloat("_ShoreSpeed", shorelineSpeed);
        Shader.SetGlobalFloat("_ShoreWaveSpeed", shorelineWaveSpeed);
        Shader.SetGlobalTexture("_ShoreTex", shorelineTexture);
        Shader.SetGlobalFloat("_VolumeOpacity", waterDepthOpacity);
        Shader.SetGlobalTexture("_VolumeGradient", waterDepthGradient);
    }

    /// <summary>
    /// Called once for each camera that is about to draw this renderer, including scene view
    /// cameras in edit mode.
    /// </summary>
    public void OnWillRenderObject()
    {
        var rend = GetComponent<Renderer>();
        if (!enabled || !rend || !rend.enabled)
            return;

        Camera cam = Camera.current;
        // Skipping the mirror camera itself avoids reflecting the reflection.
        if (!cam || cam == this.mirrorCamera)
            return;

        // Mirror rendering draws this object again and would call back in here; the flag set next
        // turns that nested call into a no-op until it is cleared after rendering.
        if (s_InsideRendering)
            return;
        s_InsideRendering = true;

        var reflectionData = GetReflectionData(cam);

        // Pixel light count is a global quality setting, so it is saved and put back after the
        // mirror render to leave the main view unchanged.
        int oldPixelLightCount = QualitySettings.pixelLightCount;
        if (disablePixelLights)
            QualitySettings.pixelLightCount = 0;

        // Creates the mirror camera on first use and copies clear, skybox and projection settings
        // from the viewing camera.
        UpdateCameraModes(cam);

        RenderMirror(reflectionData.texture, cam.transform.position, cam.transform.rotation, cam.projectionMatrix, DefaultRect);
        // Binds the texture under _ReflectionTex for this renderer only, without touching the
        // shared material.
        rend.SetPropertyBlock(reflectionData.propertyBlock);

        if (disablePixelLights)
            QualitySettings.pixelLightCount = oldPixelLightCount;

        s_InsideRendering = false;

        // Runs after the guard is cleared and only on calls that rendered a reflection.
        UpdateWaterProperties();
    }


    /// <summary>
    /// Poses the mirror camera as the viewing camera, mirrors its view across the water plane,
    /// clips it to that plane and renders into the given texture.
    /// </summary>
    private void RenderMirror(RenderTexture targetTexture, Vector3 camPosition, Quaternion camRotation, Matrix4x4 camProjectionMatrix, Rect camViewport)
    {
        // An assigned world-to-camera matrix stays in force until reset; without this reset the
        // reflection multiplied in below would pile up over renders.
        mirrorCamera.ResetWorldToCameraMatrix();
        mirrorCamera.transform.position = camPosition;
        mirrorCamera.transform.rotation = camRotation;
        mirrorCamera.projectionMatrix = camProjectionMatrix;
        mirrorCamera.targetTexture = targetTexture;
        mirrorCamera.rect = camViewport;
        mirrorCamera.cullingMask = reflectLayers.value;

        //Find Reflection Matrix
        var pos = transform.position;
        var normal = transform.up;
        // Plane equation from the surface: for pos (0,2,0) and up (0,1,0) it is (0,1,0,-2).
        Vector4 reflectionPlane = Plane(pos, normal);

        // Reflection is applied to world points before the view transform, so the camera sees a
        // mirrored world.
        mirrorCamera.worldToCameraMatrix *= CalculateReflectionMatrix(reflectionPlane);

        Vector4 clipPlane = CameraSpacePlane(mirrorCamera, pos, normal);
        // The water plane becomes the near clip plane, so only what lies on the visible side of
        // the surface reaches the reflection.
        mirrorCamera.projectionMatrix = mirrorCamera.CalculateObliqueMatrix(clipPlane);
        
        // The transform is read back from the reflected camera-to-world matrix so it agrees with
        // the view being rendered.
        mirrorCamera.transform.position = SteamVR_Utils.GetPosition(mirrorCamera.cameraToWorldMatrix);
        mirrorCamera.transform.rotation = SteamVR_Utils.GetRotation(mirrorCamera.cameraToWorldMatrix);

        
        // Mirroring reverses triangle winding, so culling is flipped for this render only and then
        // restored.
        bool oldCulling = GL.invertCulling;
        GL.invertCulling = !oldCulling;
        mirrorCamera.Render();
        GL.invertCulling = oldCulling;
    }

    /// <summary>
    /// Returns (n.x, n.y, n.z, d) with d = -dot(pos, n), so any point p on the plane gives dot(n,
    /// p) + d = 0.
    /// </summary>
    static Vector4 Plane(Vector3 pos, Vector3 normal)
    {
        return new Vector4(normal.x, normal.y, normal.z, -Vector3.Dot(pos, normal));
    }

    /// <summary>
    /// Moves the plane into the camera's space, as CalculateObliqueMatrix expects.
    /// </summary>
    static Vector4 CameraSpacePlane(Camera cam, Vector3 pos, Vector3 normal)
    {
        Matrix4x4 m = cam.worldToCameraMatrix;
        Vector3 cpos = m.MultiplyPoint(pos);
        // The normal is renormalized so the plane's distance term stays correct.
        Vector3 cnormal = m.MultiplyVector(normal).normalized;
        return Plane(cpos, cnormal);
    }

    /// <summary>
    /// Everything created here is destroyed at once; the dictionary is emptied so the next render
    /// builds fresh entries.
    /// </summary>
    void OnDisable()
    {
        if (mirrorCamera)
        {
            DestroyImmediate(mirrorCamera.gameObject);
            mirrorCamera = null;
        }

        foreach (var reflectionData in m_Reflections.Values)
            DestroyImmediate(reflectionData.texture);
        m_Reflections.Clear();
    }

    /// <summary>
    /// Creates the mirror camera on first use, then matches its clear mode, skybox and projection
    /// to src each call.
    /// </summary>
    void UpdateCameraModes(Camera src)
    {
        if (mirrorCamera == null)
        {
            var go = new GameObject("MirrorCam" + gameObject.name, typeof(Camera), typeof(Skybox));
            // Hidden and never saved, so it stays out of the hierarchy and the scene file.
            go.hideFlags = HideFlags.HideAndDontSave;
            mirrorSkybox = go.GetComponent<Skybox>();
            mirrorCamera = go.GetComponent<Camera>();
            // Disabled so it renders only when RenderMirror calls Render.
            mirrorCamera.enabled = false;
        }

        mirrorCamera.clearFlags = src.clearFlags;
        mirrorCamera.backgroundColor = src.backgroundColor;

        // The mirror skybox changes only for a skybox-cleared source; otherwise it keeps its
        // earlier state.
        if (src.clearFlags == CameraClearFlags.Skybox)
        {
            var sky = src.GetComponent(typeof(Skybox)) as Skybox;

            // With no usable skybox on the source, the mirror's own skybox is turned off.
            if (!sky || !sky.material)
                mirrorSkybox.enabled = false;
            else
            {
                mirrorSkybox.enabled = true;
                mirrorSkybox.material = sky.material;
            }
        }

        mirrorCamera.farClipPlane = src.farClipPlane;
        mirrorCamera.nearClipPlane = src.nearClipPlane;
        mirrorCamera.orthographic = src.orthographic;
        mirrorCamera.fieldOfView = src.fieldOfView;
        mirrorCamera.aspect = src.aspect;
        mirrorCamera.orthographicSize = src.orthographicSize;
    }

    /// <summary>
    /// Returns this camera's entry, creating it on first sight and making sure its texture matches
    /// the wanted size.
    /// </summary>
    ReflectionData GetReflectionData(Camera currentCamera)
    {
        ReflectionData refData = null;
        if (!m_Reflections.TryGetValue(currentCamera, out refData))
        {
            refData = new ReflectionData();
            refData.propertyBlock = new MaterialPropertyBlock();
            m_Reflections[currentCamera] = refData;
        }

        int texWidth = reflectionTextureSize;
        int texHeight = reflectionTextureSize;

        // Always render eye textures side-by-side
        if (currentCamera.stereoEnabled)
            texWidth *= 2;

        // A missing texture or a size change, such as stereo being toggled or
        // reflectionTextureSize edited, replaces the texture.
        if (!refData.texture || refData.texture.width != texWidth || refData.texture.height != texHeight)
        {
            if (refData.texture)
                DestroyImmediate(refData.texture);

            // 24 is the depth buffer bit count, giving the reflection render its own depth
            // testing.
            refData.texture = new RenderTexture(texWidth, texHeight, 24);
            refData.texture.hideFlags = HideFlags.DontSave;
            // The property block is only updated when a texture is made, since the same texture
            // then stays bound until replaced.
            refData.propertyBlock.SetTexture(TexturePropertyID, refData.texture);
        }

        return refData;
    }

    /// <summary>
    /// Builds the matrix that mirrors points across plane (a,b,c,d); it assumes a unit normal.
    /// </summary>
    static Matrix4x4 CalculateReflectionMatrix(Vector4 plane)
    {
        Matrix4x4 reflectionMat = Matrix4x4.identity;

        // The upper 3x3 is I - 2nnᵀ and column 3 is -2dn; for plane (0,1,0,-2), m11 = -1 and m13 =
        // 4, so y = 3 maps to -3 + 4 = 1, mirrored about y = 2.
        reflectionMat.m00 = (1F - 2F * plane[0] * plane[0]);
        reflectionMat.m01 = (-2F * plane[0] * plane[1]);
        reflectionMat.m02 = (-2F * plane[0] * plane[2]);
        reflectionMat.m03 = (-2F * plane[3] * plane[0]);

        reflectionMat.m10 = (-2F * plane[1] * plane[0]);
        reflectionMat.m11 = (1F - 2F * plane[1] * plane[1]);
        reflectionMat.m12 = (-2F * plane[1] * plane[2]);
        reflectionMat.m13 = (-2F * plane[3] * plane[1]);

        reflectionMat.m20 = (-2F * plane[2] * plane[0]);
        reflectionMat.m21 = (-2F * plane[2] * plane[1]);
        reflectionMat.m22 = (1F - 2F * plane[2] * plane[2]);
        reflectionMat.m23 = (-2F * plane[3] * plane[2]);

        // Bottom row stays 0,0,0,1 so the result remains an affine transform.
        reflectionMat.m30 = 0F;
        reflectionMat.m31 = 0F;
        reflectionMat.m32 = 0F;
        reflectionMat.m33 = 1F;

        return reflectionMat;
    }
}
