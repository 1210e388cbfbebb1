/*
 * Translates the game's JoystickButton values into the button enums of four Wii U devices: Pro
 * controller, Classic controller, Remote and GamePad. Each device has a pair of methods: a
 * Does…HaveButton check listing the supported buttons, and a Get…Button switch returning the
 * device enum. For each device the supported list and the getter's cases are the same set, so a
 * button that passes the check always gets a real mapping. Callers should check first, because the
 * getter logs an error for anything else and falls back to that device's A button.
 */
using UnityEngine;

public static class WiiUControllerHelper
{
    //Wii U Pro
    public static bool DoesProHaveButton(JoystickButton a_JoystickButton)
    {
        switch (a_JoystickButton)
        {
            case JoystickButton.A:
            case JoystickButton.B:
            case JoystickButton.X:
            case JoystickButton.Y:

            case JoystickButton.Back:
            case JoystickButton.Start:

            case JoystickButton.LB:
            case JoystickButton.RB:
            case JoystickButton.LT:
            case JoystickButton.RT:
            case JoystickButton.LJ:
            case JoystickButton.RJ:

            case JoystickButton.DpadUp:
            case JoystickButton.DpadDown:
            case JoystickButton.DpadLeft:
            case JoystickButton.DpadRight:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Start maps to Plus and Back to Minus. Bumpers LB/RB map to L/R, triggers LT/RT to ZL/ZR, and
    /// stick clicks LJ/RJ to StickL/StickR. Face buttons and D-pad keep their names.
    /// </summary>
    public static UnityEngine.WiiU.ProControllerButton GetProButton(JoystickButton a_JoystickButton)
    {
        switch (a_JoystickButton)
        {
            case JoystickButton.A:
                return UnityEngine.WiiU.ProControllerButton.A;

            case JoystickButton.B:
                return UnityEngine.WiiU.ProControllerButton.B;

            case JoystickButton.X:
                return UnityEngine.WiiU.ProControllerButton.X;

            case JoystickButton.Y:
                return UnityEngine.WiiU.ProControllerButton.Y;

            case JoystickButton.Start:
                return UnityEngine.WiiU.ProControllerButton.Plus;

            case JoystickButton.Back:
                return UnityEngine.WiiU.ProControllerButton.Minus;

            case JoystickButton.LB:
                return UnityEngine.WiiU.ProControllerButton.L;

            case JoystickButton.RB:
                return UnityEngine.WiiU.ProControllerButton.R;

            case JoystickButton.LT:
                return UnityEngine.WiiU.ProControllerButton.ZL;

            case JoystickButton.RT:
                return UnityEngine.WiiU.ProControllerButton.ZR;

            case JoystickButton.LJ:
                return UnityEngine.WiiU.ProControllerButton.StickL;

            case JoystickButton.RJ:
                return UnityEngine.WiiU.ProControllerButton.StickR;

            case JoystickButton.DpadUp:
                return UnityEngine.WiiU.ProControllerButton.Up;

            case JoystickButton.DpadDown:
                return UnityEngine.WiiU.ProControllerButton.Down;

            case JoystickButton.DpadLeft:
                return UnityEngine.WiiU.ProControllerButton.Left;

            case JoystickButton.DpadRight:
                return UnityEngine.WiiU.ProControllerButton.Right;
        }

        // This is reached only for buttons that DoesProHaveButton rejects. The error is logged and
        // A is returned, so a caller that skipped the check reads the A button instead of failing.
        Debug.LogError("Unsupported button [" + a_JoystickButton + "] for Wii U Pro!");
        return UnityEngine.WiiU.ProControllerButton.A;
    }

    //Wii U Classic
    public static bool DoesClassicHaveButton(JoystickButton a_JoystickButton)
    {
        switch (a_JoystickButton)
        {
            case JoystickButton.A:
            case JoystickButton.B:
            case JoystickButton.X:
            case JoystickButton.Y:

            case JoystickButton.Back:
            case JoystickButton.Start:

            case JoystickButton.LB:
            case JoystickButton.RB:
            case JoystickButton.LT:
            case JoystickButton.RT:

            case JoystickButton.DpadUp:
            case JoystickButton.DpadDown:
            case JoystickButton.DpadLeft:
            case JoystickButton.DpadRight:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Same layout as the Pro getter without stick clicks. For example, RT returns ZR and Back
    /// returns Minus.
    /// </summary>
    public static UnityEngine.WiiU.ClassicButton GetClassicButton(JoystickButton a_JoystickButton)
    {
        switch (a_JoystickButton)
        {
            case JoystickButton.A:
                return UnityEngine.WiiU.ClassicButton.A;

            case JoystickButton.B:
                return UnityEngine.WiiU.ClassicButton.B;

            case JoystickButton.X:
                return UnityEngine.WiiU.ClassicButton.X;

            case JoystickButton.Y:
                return UnityEngine.WiiU.ClassicButton.Y;

            case JoystickButton.Start:
                return UnityEngine.WiiU.ClassicButton.Plus;

            case JoystickButton.Back:
                return UnityEngine.WiiU.ClassicButton.Minus;

            case JoystickButton.LB:
                return UnityEngine.WiiU.ClassicButton.L;

            case JoystickButton.RB:
                return UnityEngine.WiiU.ClassicButton.R;

            case JoystickButton.LT:
                return UnityEngine.WiiU.ClassicButton.ZL;

            case JoystickButton.RT:
                return UnityEngine.WiiU.ClassicButton.ZR;

            case JoystickButton.DpadUp:
                return UnityEngine.WiiU.ClassicButton.Up;

            case JoystickButton.DpadDown:
                return UnityEngine.WiiU.ClassicButton.Down;

            case JoystickButton.DpadLeft:
                return UnityEngine.WiiU.ClassicButton.Left;

            case JoystickButton.DpadRight:
                return UnityEngine.WiiU.ClassicButton.Right;
        }

        // LJ or RJ lands here, because the Classic mapping has no stick clicks. The error is
        // logged and A is returned in their place.
        Debug.LogError("Unsupported button [" + a_JoystickButton + "] for Wii U Classic!");
        return UnityEngine.WiiU.ClassicButton.A;
    }

    //Wii U Remote
    public static bool DoesRemoteHaveButton(JoystickButton a_JoystickButton)
    {
        switch (a_JoystickButton)
        {
            case JoystickButton.A:
            case JoystickButton.B:
            case JoystickButton.X:
            case JoystickButton.Y:

            case JoystickButton.Back:
            case JoystickButton.Start:

            case JoystickButton.LB:
            case JoystickButton.LT:
                
            case JoystickButton.DpadUp:
            case JoystickButton.DpadDown:
            case JoystickButton.DpadLeft:
            case JoystickButton.DpadRight:
                return true;
        }

        return false;
    }

    /// <summary>
    /// The Remote has no face buttons named X or Y, so X maps to One and Y to Two. LB and LT map to
    /// the Nunchuk's C and Z buttons, which makes the left bumper and trigger depend on a Nunchuk.
    /// </summary>
    public static UnityEngine.WiiU.RemoteButton GetRemoteButton(JoystickButton a_JoystickButton)
    {
        switch (a_JoystickButton)
        {
            case JoystickButton.A:
                return UnityEngine.WiiU.RemoteButton.A;

            case JoystickButton.B:
                return UnityEngine.WiiU.RemoteButton.B;

            case JoystickButton.Start:
                return UnityEngine.WiiU.RemoteButton.Plus;

            case JoystickButton.Back:
                return UnityEngine.WiiU.RemoteButton.Minus;

            case JoystickButton.X:
                return UnityEngine.WiiU.RemoteButton.One;

            case JoystickButton.Y:
                return UnityEngine.WiiU.RemoteButton.Two;

            case JoystickButton.DpadUp:
                return UnityEngine.WiiU.RemoteButton.Up;

            case JoystickButton.DpadDown:
                return UnityEngine.WiiU.RemoteButton.Down;

            case JoystickButton.DpadLeft:
                return UnityEngine.WiiU.RemoteButton.Left;

            case JoystickButton.DpadRight:
                return UnityEngine.WiiU.RemoteButton.Right;

            case JoystickButton.LB:
                return UnityEngine.WiiU.RemoteButton.NunchukC;

            case JoystickButton.LT:
                return UnityEngine.WiiU.RemoteButton.NunchukZ;
        }

        // For example, RB or RJ lands here. The error is logged and A is returned in place of a
        // real mapping.
        Debug.LogError("Unsupported button [" + a_JoystickButton + "] for Wii U Remote!");
        return UnityEngine.WiiU.RemoteButton.A;
    }

    //Wii U GamePad
    public static bool DoesGamePadHaveButton(JoystickButton a_JoystickButton)
    {
        switch (a_JoystickButton)
        {
            case JoystickButton.A:
            case JoystickButton.B:
            case JoystickButton.X:
            case JoystickButton.Y:

            case JoystickButton.Back:
            case JoystickButton.Start:

            case JoystickButton.LB:
            case JoystickButton.RB:
            case JoystickButton.LT:
            case JoystickButton.RT:
            case JoystickButton.LJ:
            case JoystickButton.RJ:

            case JoystickButton.DpadUp:
            case JoystickButton.DpadDown:
            case JoystickButton.DpadLeft:
            case JoystickButton.DpadRight:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Same assignments as the Pro getter. For example, LJ returns StickL, LT returns ZL and Start
    /// returns Plus.
    /// </summary>
    public static UnityEngine.WiiU.GamePadButton GetGamePadButton(JoystickButton a_JoystickButton)
    {
        switch (a_JoystickButton)
        {
            case JoystickButton.A:
                return UnityEngine.WiiU.GamePadButton.A;

            case JoystickButton.B:
                return UnityEngine.WiiU.GamePadButton.B;

            case JoystickButton.X:
                return UnityEngine.WiiU.GamePadButton.X;

            case JoystickButton.Y:
                return UnityEngine.WiiU.GamePadButton.Y;

            case JoystickButton.Start:
                return UnityEngine.WiiU.GamePadButton.Plus;

            case JoystickButton.Back:
                return UnityEngine.WiiU.GamePadButton.Minus;

            case JoystickButton.LB:
                return UnityEngine.WiiU.GamePadButton.L;

            case JoystickButton.RB:
                return UnityEngine.WiiU.GamePadButton.R;

            case JoystickButton.LT:
                return UnityEngine.WiiU.GamePadButton.ZL;

            case JoystickButton.RT:
                return UnityEngine.WiiU.GamePadButton.ZR;

            case JoystickButton.LJ:
                return UnityEngine.WiiU.GamePadButton.StickL;

            case JoystickButton.RJ:
                return UnityEngine.WiiU.GamePadButton.StickR;

            case JoystickButton.DpadUp:
                return UnityEngine.WiiU.GamePadButton.Up;

            case JoystickButton.DpadDown:
                return UnityEngine.WiiU.GamePadButton.Down;

            case JoystickButton.DpadLeft:
                return UnityEngine.WiiU.GamePadButton.Left;

            case JoystickButton.DpadRight:
                return UnityEngine.WiiU.GamePadButton.Right;
        }

        // This is reached only for buttons that DoesGamePadHaveButton rejects. It logs the error
        // and falls back to A.
        Debug.LogError("Unsupported button [" + a_JoystickButton + "] for Wii U GamePad!");
        return UnityEngine.WiiU.GamePadButton.A;
    }
}
