/*
 * Static process lifetime API that reports a fixed state: launched fresh, previously running, full
 * resources and not constrained. Its six delegate fields are public and are never invoked by this
 * class. AmReadyToSuspendNow and OnActivatedImpl do nothing, so handlers for suspend, resume or
 * activation get no calls from here.
 */
using System.Runtime.CompilerServices;

public static class XboxOnePLM
{
	public delegate void ActivationEvent(ActivatedEventArgs args);

	public delegate void GPUAvailabilityChangedEvent(XboxOneResourceAvailability availability);

	public delegate void ResourceAvailabilityChangedEvent(bool amConstrained);

	public delegate void ResumingEvent(double secondsSuspended);

	public delegate void SuspendingEvent();

	public delegate void WindowActivatedChangedEvent(XboxOneCoreWindowActivationState windowActivationState);

	public static XboxOnePLM.SuspendingEvent OnSuspendingEvent;

	public static XboxOnePLM.ResumingEvent OnResumingEvent;

	public static XboxOnePLM.ActivationEvent OnActivationEvent;

	public static XboxOnePLM.ResourceAvailabilityChangedEvent OnResourceAvailabilityChangedEvent;

	public static XboxOnePLM.WindowActivatedChangedEvent OnWindowActivatedChangedEvent;

	public static XboxOnePLM.GPUAvailabilityChangedEvent OnGPUAvailabilityChangedEvent;

	public static bool AmConstrained()
	{
		return false;
	}

	public static void AmReadyToSuspendNow()
	{
	}

	public static XboxOneActivationKind GetActivationKind()
	{
		// Every call returns Launch, so callers that branch on activation kind take the plain
		// launch path.
		return XboxOneActivationKind.Launch;
	}

	public static XboxOneApplicationExecutionState GetPreviousExecutionState()
	{
		return XboxOneApplicationExecutionState.Running;
	}

	public static XboxOneResourceAvailability GetResourceAvailability()
	{
		return XboxOneResourceAvailability.Full;
	}

	public static void OnActivatedImpl(int kind, int previousstate, string tileid, string uri, string arguments)
	{
	}
}
