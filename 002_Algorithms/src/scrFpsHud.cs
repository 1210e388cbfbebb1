using UnityEngine;

/// <summary>
/// Scr fps hud.
/// </summary>
public class scrFpsHud : MonoBehaviour
{
    #region Variables (public)
    /// <summary>
    /// The label.
    /// </summary>
    public UILabel label;
    #endregion

    #region Variables (SerializeField)
    /// <summary>
    /// The update interval.
    /// </summary>
    public float updateInterval = 0.5f;
    #endregion

    #region Variables (protected)
    /// <summary>
    /// The tester.
    /// </summary>
    protected int tester;
    #endregion

    #region Variables (private)
    /// <summary>
    /// The accum.
    /// </summary>
    private float accum = 0; // Time accumulated over the interval
                             /// <summary>
                             /// The frames.
                             /// </summary>
    private int frames = 0; // Frames drawn over the interval
                            /// <summary>
                            /// The timeleft.
                            /// </summary>
    private float timeleft; // Left time for current interval
    #endregion

    #region Functions (private)
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Only debug builds or those with the developer console visible keep the counter; others
        // hide it at Awake.
        if (!Debug.isDebugBuild && !Debug.developerConsoleVisible)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        timeleft = updateInterval;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        // Uses scaled time, so with timeScale 0 accum stays 0 and the division gives infinity or
        // NaN.
        float deltaTime = Time.deltaTime;

        timeleft -= deltaTime;
        accum += deltaTime;
        ++frames;
        if (timeleft <= 0.0)
        {
            // Average over the interval, e.g. 30 frames in 0.5 s reads 60.00 FPS.
            float fps = frames / accum;
            string format = string.Format("{0:F2} FPS", fps);

            label.text = format;

            // Under 10 shows magenta, under 30 grey, otherwise white.
            if (fps < 10)
            {
                label.color = Color.magenta;
            }
            else if (fps < 30)
            {
                label.color = Color.grey;
            }
            else
            {
                label.color = Color.white;
            }

            // The interval restarts from updateInterval, dropping any overshoot past zero.
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
    #endregion
}
