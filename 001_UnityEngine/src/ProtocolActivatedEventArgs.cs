/*
 * Activation arguments that add the URI the app was activated with.
 */
using System;

public class ProtocolActivatedEventArgs : ActivatedEventArgs
{
	public Uri URI { get; set; }
}
