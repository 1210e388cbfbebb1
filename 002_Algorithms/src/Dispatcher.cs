/*
 * Two static Action-taking delegates, both null until something assigns them.
 */
using System;

public static class Dispatcher
{
    public static Action<Action> InvokeOnAppThread { get; set; }

    public static Action<Action> InvokeOnUIThread { get; set; }
}
