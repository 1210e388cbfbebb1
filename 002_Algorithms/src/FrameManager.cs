/*
 * Runs a global frame clock as static state shared by every caller: a frame number that counts up
 * to m_FrameCap and then wraps to 0. InitializeTimer must run first. It sets the frame number, the
 * frame length and the elapsed time from millisecond values, and it fires any callbacks left
 * pending between the old and new frame. After that, Update adds each Unity frame's deltaTime, and
 * HandleFrameOverflow turns every whole interval into one frame step. Each step runs and clears
 * the FrameCallbacksData stored under the new frame number in the shared dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class FrameManager : MonoBehaviour
{

	#region MEMBERS DECLARATION
	private static int m_FrameCounter = 0;
	private static int m_FrameCap;
	private static int m_LastSyncPointer;

	private static float m_FrameInterval;
	private static float m_TimeSinceSync;
	private static float m_TimeSinceFrame;
	#endregion

	#region PROPERTIES DECLARATION
	public static int FrameCounter
	{
		get
		{
			return m_FrameCounter;
		}
		
		set
		{
			m_FrameCounter = value;
		}
	}
	
	private static Dictionary<int, FrameCallbacksData> m_FrameCallbackList = new Dictionary<int, FrameCallbacksData>();
	
	public static Dictionary<int, FrameCallbacksData> FrameCallbackList
	{
		get
		{
			return m_FrameCallbackList;
		}
		
		set
		{
			m_FrameCallbackList = value;
		}
	}
	#endregion


    public static float TimeSinceFrame(int a_Frame)
    {
		// Uses a cycle of 100 frame numbers and a window of 50 ahead. A positive result is time
		// elapsed since a_Frame, and a negative one is time still to come. For example, with
		// FrameCounter 90 and a_Frame 10, 10 maps to 110, which is inside the window, so the
		// result is -20 intervals. With FrameCounter 30 and a_Frame 10, it is +20 intervals.
		int _CurrentFrame = (a_Frame < FrameCounter ? FrameCounter + 50 > 100 ? a_Frame + 100 : a_Frame : a_Frame);
		
		// If it is behind
		if(_CurrentFrame <= FrameCounter + 50 && _CurrentFrame > FrameCounter)
		{
			 return Mathf.Abs(((FrameCounter > a_Frame ? a_Frame + 100 : a_Frame) - FrameCounter)) * m_FrameInterval * -1;
		}
		else
		{
            float _TimeSinceFrame = Mathf.Abs((FrameCounter < a_Frame ? FrameCounter + 100 : FrameCounter) - a_Frame) * m_FrameInterval;
            return _TimeSinceFrame;
		}
    }
	
	/// <summary>
	/// All inputs are in milliseconds or frames. a_FrameInterval must be positive, because
	/// HandleFrameOverflow subtracts it until the remainder is below it.
	/// </summary>
	public static void InitializeTimer(int a_CurrentTime, int a_CurrentFrame, int a_FrameInterval, int a_FrameCap)
	{
		m_HasBeenInitialized = true;
		
		int _OldFrame = m_FrameCounter;
		m_FrameCap = a_FrameCap;
		m_FrameInterval = (float)a_FrameInterval / 1000f;
		m_TimeSinceSync = (float)a_CurrentTime / 1000f;
		m_LastSyncPointer = a_CurrentFrame;
		
		m_FrameCounter = a_CurrentFrame;
		m_TimeSinceFrame = (float)a_CurrentTime / 1000f;
		
		// Fire and clear all callbacks still pending from the old frame up to the new frame
		int _FramesToFire = (a_CurrentFrame - _OldFrame + m_FrameCap + 1) % (m_FrameCap + 1);
		for (int n = 0; n <= _FramesToFire; n++)
		{
			int i = (_OldFrame + n) % (m_FrameCap + 1);
			if (m_FrameCallbackList.ContainsKey(i) && m_FrameCallbackList[i] != null)
			{
				m_FrameCallbackList[i].FireAllCallbacks();
				m_FrameCallbackList[i].ClearCallbacks();
			}
		}
		
		// If time since frame bigger than frame interval, we need to fire the callbacks assigned to it
        HandleFrameOverflow();
	}
	
	private static bool m_HasBeenInitialized;
	
	// Update is called once per frame
	void Update ()
	{
		// Before InitializeTimer the interval is 0, and the overflow loop would never end.
		if (m_HasBeenInitialized)
		{
            m_TimeSinceSync += Time.deltaTime;
            m_TimeSinceFrame += Time.deltaTime;
            HandleFrameOverflow();
		}
	}

    private static void HandleFrameOverflow()
    {
        while (m_TimeSinceFrame >= m_FrameInterval)
        {
            m_TimeSinceFrame -= m_FrameInterval;
            FrameIncrement();
        }
    }

    private static void FrameIncrement()
    {
        m_FrameCounter++;
        if (m_FrameCounter > m_FrameCap)
        {
            m_FrameCounter = 0;
        }

        // The dictionary entry stays after firing; only its executor list is dropped.
        if (m_FrameCallbackList.ContainsKey(m_FrameCounter) && m_FrameCallbackList[m_FrameCounter] != null)
        {
            m_FrameCallbackList[m_FrameCounter].FireAllCallbacks();
            m_FrameCallbackList[m_FrameCounter].ClearCallbacks();
        }
    }

    /// <summary>
    /// Holds the executors queued for one frame. The list is created on the first add and set back
    /// to null after firing, so the same instance can be reused for a later cycle.
    /// </summary>
    public class FrameCallbacksData
	{
		private List<IRequestExecutor> m_RequestExecutors;
		
		public void AddRequestExecutor(IRequestExecutor a_RequestExecutor)
		{
			if (m_RequestExecutors == null)
			{
				m_RequestExecutors = new List<IRequestExecutor>();
			}
			
			m_RequestExecutors.Add(a_RequestExecutor);
		}
		
		public void FireAllCallbacks()
		{
			if (m_RequestExecutors != null)
			{
				// Count is read on every pass, so executors added while firing also run in the
				// same call.
				for (int i = 0; i < m_RequestExecutors.Count; i++)
				{
					if (m_RequestExecutors[i] != null)
					{
						m_RequestExecutors[i].ExecuteRequest();
					}
				}
			}
		}
		
		public void ClearCallbacks()
		{
			m_RequestExecutors = null;
		}
	}
	
	public static System.Action<int> m_OnFrameCallback;
}
