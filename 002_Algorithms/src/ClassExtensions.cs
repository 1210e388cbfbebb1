using UnityEngine;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System;
using System.Globalization;

public static class ClassExtensions
{
    /// <summary>
    /// Returns a copy of v3 with v2's x and y as v3s x and y
    /// (If a_YtoZ is true, y goes into z)
    /// </summary>
    public static Vector3 FromVector2(this Vector3 a_Vector3, Vector2 a_Vector2, bool a_YtoZ = false)
    {
        if(a_YtoZ)
            return new Vector3(a_Vector2.x, 0, a_Vector2.y);

        return new Vector3(a_Vector2.x, a_Vector2.y, 0);
    }

    /// <summary>
    /// Determines whether float values are roughly the same
    /// </summary>
    public static bool IsRoughlyEqualTo(this float a_This, float a_Other, int a_CorrectToDecimalPlaces = 4)
    {
        // Four places gives 1 / 10^4 = 0.0001, and the difference may equal it.
        float accuracy = 1f / Mathf.Pow(10f, a_CorrectToDecimalPlaces);

        return Mathf.Abs(a_This - a_Other) <= accuracy;
    }

    /// <summary>
    /// Returns a Unity Colour from a hex string
    /// </summary>
    public static Color FromHex(this Color a_Colour, string a_Hex)
    {
        // Expects RRGGBB or RRGGBBAA once '#' is removed. Six digits give alpha 255, and fewer
        // than six throw.
        a_Hex = a_Hex.Replace("#", string.Empty);

        byte alpha = 255;
        byte red = byte.Parse(a_Hex.Substring(0, 2), NumberStyles.AllowHexSpecifier);
        byte green = byte.Parse(a_Hex.Substring(2, 2), NumberStyles.AllowHexSpecifier);
        byte blue = byte.Parse(a_Hex.Substring(4, 2), NumberStyles.AllowHexSpecifier);

        if (a_Hex.Length > 6)
            alpha = byte.Parse(a_Hex.Substring(6, 2), NumberStyles.AllowHexSpecifier);

        // Color32 converts to Color by dividing each channel by 255.
        return new Color32(red, green, blue, alpha);
    }

    /// <summary>
    /// Returns the Color as a hex string with two digits per channel
    /// (As used in as3 hex colours for example)
    /// </summary>
    public static string ToHex(this Color32 a_Colour, bool a_IncludeAlpha = false)
    {
        string hexValue = "";
        // "X2" writes two uppercase digits, so 10 becomes "0A". No '#' is added.
        hexValue += a_Colour.r.ToString("X2");
        hexValue += a_Colour.g.ToString("X2");
        hexValue += a_Colour.b.ToString("X2");

        if(a_IncludeAlpha)
            hexValue += a_Colour.a.ToString("X2");

        return hexValue;
    }

    /// <summary>
    /// This function returns true if some part of the renderer is inside the camera's frustum
    /// </summary>
    public static bool CanSeeRenderer(this Camera a_Camera, Renderer a_Renderer)
    {
        Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(a_Camera);
        // Tests the world-space bounding box, so a box touching the frustum counts even if the
        // mesh doesn't. Occlusion isn't considered.
        return GeometryUtility.TestPlanesAABB(frustumPlanes, a_Renderer.bounds);
    }

    /// <summary>
    /// This returns true if the World position of the point is inside the Camera's view frustum
    /// </summary>
    public static bool CanSeePoint(this Camera a_Camera, Vector3 a_Point)
    {
        // Viewport x and y run 0 to 1 across the view, and negative z means behind the camera. The
        // far plane isn't checked.
        Vector3 screenPos = a_Camera.WorldToViewportPoint(a_Point);

        if (screenPos.x > 1 || screenPos.x < 0)
            return false;
        if (screenPos.y > 1 || screenPos.y < 0)
            return false;
        if (screenPos.z < 0)
            return false;

        return true;
    }

    /// <summary>
    /// Returns true if this renderer is being rendered by a certain camera
    /// </summary>
	public static bool IsBeingRenderedBy (this Renderer a_Renderer, Camera a_Camera) {
		var frustumPlanes = GeometryUtility.CalculateFrustumPlanes (a_Camera);
		return GeometryUtility.TestPlanesAABB (frustumPlanes, a_Renderer.bounds);
	}

    /// <summary>
    /// Playing an animation with |useTimeScale|==false means I can freeze an animation, update it with |Time.realtimeSinceStartup|
    /// </summary>
    public static IEnumerator Play(this UnityEngine.Animation animation, string clipName, bool useTimeScale, Action onComplete)
    {
        // Nothing runs unless this is started as a coroutine. With useTimeScale true, onComplete
        // is never called.
        if (!useTimeScale)
        {
            var _currState = animation[clipName];
            var isPlaying = true;

            var _progressTime = 0F;

            var _timeAtLastFrame = 0F;
            var _timeAtCurrentFrame = 0F;
            var deltaTime = 0F;

            animation.Play(clipName);

            _timeAtLastFrame = Time.realtimeSinceStartup;
            while (isPlaying)
            {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;

                _progressTime += deltaTime;
                // Driven by real time, so it advances while Time.timeScale is 0. For example, 0.5
                // s into a 2 s clip sets normalizedTime to 0.25.
                _currState.normalizedTime = _progressTime / _currState.length;
                animation.Sample();

                if (_progressTime >= _currState.length)
                {
                    // Looping clips restart from 0, dropping any overshoot, and never reach
                    // onComplete.
                    if (_currState.wrapMode != WrapMode.Loop)
                        isPlaying = false;
                    else
                        _progressTime = 0.0f;
                }

                yield return new WaitForEndOfFrame();
            }

            // onComplete fires one frame after the last sample.
            yield return null;
            if (onComplete != null)
                onComplete();
        }
        else
            animation.Play(clipName);
    }

    /// <summary>
    /// Calculates the distance between two vectors without considering their height (y-axis) positions
    /// </summary>
    public static float HeightlessDistance(this Vector3 a_Vector1, Vector3 a_Vector2)
    {
        // Only x and z count: (0,5,0) to (3,0,4) is 5.
        var _TrueVector = new Vector3(a_Vector1.x - a_Vector2.x, 0.0f, a_Vector1.z - a_Vector2.z);
        return Mathf.Sqrt(_TrueVector.x * _TrueVector.x + _TrueVector.y * _TrueVector.y + _TrueVector.z * _TrueVector.z);
    }

    public static void SafelyClose(this Socket a_Socket)
    {
        try { a_Socket.Close(); } catch (Exception) { }
    }

    public static void SafelyAbort(this Thread a_Thread)
    {
    }

    /// <summary>
    /// A zero flag matches only a zero value. Otherwise all its bits must be set, so 6 has 4 but
    /// not 1. Values beyond int range throw on conversion.
    /// </summary>
    public static bool HasFlag(this Enum a_PrimaryEnum, Enum a_SecondEnum)
    {
        int primaryNumber = Convert.ToInt32(a_PrimaryEnum);
        int secondaryNumber = Convert.ToInt32(a_SecondEnum);

        if (secondaryNumber == 0)
            return secondaryNumber == primaryNumber;
        
        return (primaryNumber & secondaryNumber) == secondaryNumber;
    }
}
