/*
 * Implements IGALogger with no-op methods, so every logging call is silently discarded.
 */
using UnityEngine;

public class GAEmptyLogger : IGALogger  {
	public GAEmptyLogger(){}
	public void log(string data){}

	public void logStartRequest(string url){}
	public void logSuccessfulRequest(string url){}
	public void logFailedRequest(string url, string error){}
}
