/*
 * Drives one cutscene camera. LateUpdate watches the camera's enabled state and runs the enable or
 * disable handling when it changes. Enabling makes this the single static current camera, switches
 * off the previous one, sets preview objects from the camera state, may tint the skybox and starts
 * a full-screen fade drawn in OnGUI. Disabling hides preview objects and puts the saved tint back.
 * In the editor, gizmo drawing aims the camera at its anchor and matches preview objects to the
 * camera state.
 */
using UnityEngine;
using System.Collections;

public class cutCamera : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance; only one cutscene camera counts as current at a time.
    /// </summary>
    public static cutCamera currentCutsceneCamera;

    #region old stuff

    protected Transform t;
    protected AudioListener listener;

    public Camera thisCamera;

    public GameObject cameraAnchorGroup;
    private Transform cameraAnchorT;

    // preview
    public GameObject[] thingsToEnableWhileActive;
    public GameObject[] thingsToDisableWhileActive;

    public Transform autoTargetT;
    public bool useAutoTargetInEditor;
    public bool useAutoTargetAtRuntime;

    public bool shouldSkyboxTint;
    public Color skyboxTint;

    private Color _originalSkyboxTint;

    public float fadeInTime;
    public Color fadeInColor = Color.black;
    private float _fadeInTimer;

    private GUIStyle fadeGUIStyle = new GUIStyle();
    private Texture2D fadeinTexture;

    /// <summary>
    /// Enabled state seen on the last LateUpdate, used to spot changes.
    /// </summary>
    private bool _camWasEnabled;

    void OnDrawGizmos()
    {
        if (Application.isPlaying)
            return;

        if (useAutoTargetInEditor)
        {
            cameraAnchorT = cameraAnchorGroup.transform;
            listener = gameObject.GetComponent<AudioListener>();
            LookAtAnchor();
        }

        EnableThings(false);
    }

    // this is possibly run in secondary/partial cutscene states, so don't assume currentcamera anything
    private void LookAtAnchor()
    {
        transform.LookAt(cameraAnchorT);
    }

    private void SwitchAll(bool toEnable, GameObject[] set)
    {
        // A null or empty set is ignored, and null entries inside it are skipped.
        if (set == null || set.Length <= 0) return;

        for (int i = 0; i < set.Length; i++)
        {
            if (set[i] != null)
            {
                set[i].SetActive(toEnable);
            }
        }
    }

    // this turns off/on the components that let us see the preview
    private void EnableThings(bool forceOff = false)
    {
        // Forced off, or when the camera is off or inactive in the hierarchy, the listener, anchor
        // group and enable list go off and the disable list goes on; otherwise the reverse.
        bool newState = (forceOff) ? false : (thisCamera.enabled && thisCamera.gameObject.activeInHierarchy);

        if (listener != null)
        {
            listener.enabled = newState;
        }


        if (cameraAnchorGroup != null)
        {
            cameraAnchorGroup.SetActive(newState);
        }

        SwitchAll(newState, thingsToEnableWhileActive);
        SwitchAll(!newState, thingsToDisableWhileActive);
    }

    // STANDARD runtime
    protected void Awake()
    {
        t = transform;

        if (thisCamera == null)
        {
            thisCamera = gameObject.GetComponent<Camera>();
        }

        listener = gameObject.GetComponent<AudioListener>();

        // Starts with all preview objects off; LateUpdate turns them on once the camera is seen
        // enabled.
        EnableThings(true);

        if (cameraAnchorGroup != null)
        {
            // LookAtAnchor needs this transform, so auto-targeting at runtime expects an anchor
            // group.
            cameraAnchorT = cameraAnchorGroup.transform;
        }
    }

    protected void Update()
    {
        if (useAutoTargetAtRuntime)
        {
            LookAtAnchor();
        }
    }

    public void OnCameraEnable()
    {
        // The previous camera is switched off at once, so its tint is back before this one keeps it.
        if (currentCutsceneCamera != null && currentCutsceneCamera.thisCamera != null)
        {
            currentCutsceneCamera.thisCamera.enabled = false;
            currentCutsceneCamera.OnCameraDisable();
            // Marks the old camera as off so its own LateUpdate won't run the disable handling a
            // second time.
            currentCutsceneCamera._camWasEnabled = false;
        }
        currentCutsceneCamera = this;
        EnableThings(false);

        if (shouldSkyboxTint)
        {
            // Saved before tinting so OnCameraDisable can restore it.
            _originalSkyboxTint = RenderSettings.skybox.GetColor("_Tint");
            RenderSettings.skybox.SetColor("_Tint", skyboxTint);
        }

        if (fadeInTime > 0)
        {
            if (fadeinTexture == null)
            {
                thisCamera.gameObject.AddComponent<GUILayer>();
                // The 1x1 texture is made once and reused; its single pixel is recolored each
                // frame of the fade.
                fadeinTexture = new Texture2D(1, 1);
                fadeGUIStyle.normal.background = fadeinTexture;
            }

            // Timer counts down from fadeInTime; OnGUI draws the overlay while it stays above
            // zero.
            _fadeInTimer = fadeInTime;
            StartCoroutine(FadeIn());
        }
    }

    public void OnCameraDisable()
    {
        EnableThings(true);

        if (cameraAnchorGroup != null)
        {
            cameraAnchorGroup.SetActive(false);
        }

        if (shouldSkyboxTint)
        {
            RenderSettings.skybox.SetColor("_Tint", _originalSkyboxTint);
        }
    }

    void LateUpdate()
    {
        // Handling runs only on a change, so an enable or disable costs one call.
        if (_camWasEnabled != thisCamera.enabled)
        {
            if (thisCamera.enabled)
            {
                OnCameraEnable();
            }
            else
            {
                OnCameraDisable();
            }
            _camWasEnabled = thisCamera.enabled;
        }
    }

    void OnGUI()
    {
        if (_fadeInTimer > 0)
        {
            // A very low depth draws this label above other OnGUI output.
            GUI.depth = -1000;
            GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), fadeinTexture, fadeGUIStyle);
        }
    }

    IEnumerator FadeIn()
    {
        while (_fadeInTimer > 0)
        {
            // Alpha follows the remaining fraction: with fadeInTime 2 and 1 second left, the color
            // is halfway between fadeInColor and clear.
            fadeinTexture.SetPixel(0, 0, Color.Lerp(Color.clear, fadeInColor, _fadeInTimer / fadeInTime));
            fadeinTexture.Apply();
            yield return null;
            // Time is taken after the yield, so the first frame shows the full fade color.
            _fadeInTimer -= Time.deltaTime;
        }
    }




    #endregion

}
