/*
 * Keeps game timers alongside Unity's clock. Each Update adds scaled time to f_time while
 * unpaused, measures real frame time from realtimeSinceStartup, and adds unscaled time to
 * f_gameTime between StartGame and EndGame. PauseTime and ResumeTime set Time.timeScale to 0 and
 * 1, while Start and Restart reset the counters. Instance finds the first scene object of this
 * type and caches it.
 */
using UnityEngine;

public class scrTimeKeeper : MonoBehaviour
{
    public float f_time;
    public float f_deltaTime;
    public float f_realTime;
    public float f_realDeltaTime;

    public bool b_paused;
    public bool b_gameOver;
    public bool b_gameStarted;
    public bool b_inGame;

    private bool initialised;

    private float f_gameTime;

    public bool b_autoStart = false;

    protected float pauseTicker;

    private static scrTimeKeeper instance;

    private scrTimeKeeper()
    { }

    public static scrTimeKeeper Instance
    {
        get
        {
            // Outside play mode, the property returns null instead of searching the scene.
            if (!Application.isPlaying)
                return null;

            if (instance == null)
            {
                instance = (scrTimeKeeper)FindObjectOfType(typeof(scrTimeKeeper));
            }

            return instance;
        }
    }

    void Start()
    {
        // With b_autoStart false, the keeper starts paused, but Time.timeScale is left at its
        // current value.
        b_paused = !b_autoStart;

        // base timers
        f_time = 0;
        f_deltaTime = 0;
        f_realTime = Time.realtimeSinceStartup;
        f_realDeltaTime = 0;

        // game timers
        b_gameOver = false;
        b_gameStarted = false;
        initialised = false;

        f_gameTime = 0;

        pauseTicker = f_realTime;

        if (!b_paused)
            Time.timeScale = 1;
    }

    public void Restart()
    {
        Debug.LogError("Restarting timekeeper...");

        // Unlike Start, this leaves b_gameStarted as it is and clears b_inGame.
        b_paused = !b_autoStart;

        // base timers
        f_time = 0;
        f_deltaTime = 0;
        f_realTime = Time.realtimeSinceStartup;
        f_realDeltaTime = 0;

        // game timers
        b_gameOver = false;
        initialised = false;

        f_gameTime = 0;

        b_inGame = false;

        if (!b_paused)
            Time.timeScale = 1;
    }

    public void PauseTime()
    {
        b_paused = true;
        Time.timeScale = 0;
        f_deltaTime = 0;
    }

    public void ResumeTime()
    {
        b_paused = false;
        Time.timeScale = 1;
    }

    public void PreSetMenus()
    {
    }

    public void PreStartGame()
    {
        b_inGame = true;
    }

    public void StartGame()
    {
        b_gameStarted = true;
        b_gameOver = false;
        f_gameTime = 0;
        f_deltaTime = 0.001f;
        // This clears b_paused without touching Time.timeScale, so after PauseTime the game timer
        // stays still until ResumeTime restores a scale of 1.
        b_paused = false;
    }

    public void EndGame()
    {
        b_gameStarted = false;
        b_gameOver = true;
    }

    public int GetGameTime()
    {
        // Returns hundredths of a second, truncated: 12.345 seconds gives 1234.
        return (int)(f_gameTime * 100);
    }

    public float GetGameTimeF()
    {
        return f_gameTime;
    }

    public string FormatTime(float t)
    {
        string stime = string.Empty;
        int m, s;
        int M = 0;

        if (M > 0)
        {
            s = Mathf.FloorToInt(t - M * 60);
            m = Mathf.FloorToInt((t - s - M * 60) * 10);
            stime = string.Format("{0:D}m {1:D}.{2:D}s", M, s, m);
        }
        else
        {
            // For 12.37 this gives 12 and 3, so the text is 12.3s.
            s = Mathf.FloorToInt(t);
            m = Mathf.FloorToInt((t - s) * 10);
            stime = string.Format("{0:D}.{1:D}s", s, m);
        }
        return stime;
    }

    public string FormatTimeShort(float t)
    {
        string stime = string.Empty;
        int m, s;
        int M = 0;

        if (M > 0)
        {
            s = Mathf.FloorToInt(t - M * 60);
            m = Mathf.FloorToInt((t - s - M * 60) * 10);
            stime = string.Format("{0:D}m {1:D}.{2:D}s", M, s, m);
        }
        else
        {
            // The seconds are floored, so 12.9 is shown as 12s.
            s = Mathf.FloorToInt(t);
            m = Mathf.FloorToInt((t - s) * 10);
            stime = string.Format("{0:D}s", s);
        }
        return stime;
    }

    void Update()
    {
        if (!initialised)
        {
            initialised = true;
        }

        // get our real deltatime here
        f_realDeltaTime = Time.realtimeSinceStartup - f_realTime;
        f_realTime = Time.realtimeSinceStartup;

        if (!b_paused)
        {
            f_time += Time.deltaTime;
            f_deltaTime = Time.deltaTime;

            if (b_gameStarted && !b_gameOver && Time.timeScale > 0)
            {
                // Dividing by the scale undoes it: at timeScale 0.5, a deltaTime of 0.008 adds
                // 0.016, and the guard above avoids dividing by zero.
                f_gameTime += (Time.deltaTime / Time.timeScale);
            }
        }
        else
        {
            f_deltaTime = 0;
        }
    }
}
