/*
 * Receives calls on the _ICOSX850Disp2Events event interface and forwards each one to the matching
 * public delegate field. One instance can serve any of the nine callbacks, and a callback whose
 * delegate is null returns without doing anything. m_dwCookie holds the connection cookie for
 * whichever owner advised this sink.
 */
using System;
using System.Runtime.InteropServices;

namespace SX850Lib {
/// <summary>
/// The type is hidden in the type library and has no generated class interface, so COM reaches it
/// only through the event interface it implements.
/// </summary>
[TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
public sealed class _ICOSX850Disp2Events_SinkHelper : _ICOSX850Disp2Events
{
	public _ICOSX850Disp2Events_AlarmStatusEventHandler m_AlarmStatusDelegate = null;
	public _ICOSX850Disp2Events_DBChangedEventHandler m_DBChangedDelegate = null;
	public _ICOSX850Disp2Events_DInputStatusEventHandler m_DInputStatusDelegate = null;
	public _ICOSX850Disp2Events_ErrorStateEventHandler m_ErrorStateDelegate = null;
	public _ICOSX850Disp2Events_NumberOfPFWEventHandler m_NumberOfPFWDelegate = null;
	public _ICOSX850Disp2Events_SequenceStatusEventHandler m_SequenceStatusDelegate = null;
	public _ICOSX850Disp2Events_SystemStatusEventHandler m_SystemStatusDelegate = null;
	public _ICOSX850Disp2Events_TerminationEventHandler m_TerminationDelegate = null;
	public _ICOSX850Disp2Events_VLossStatusEventHandler m_VLossStatusDelegate = null;

	/// <summary>
	/// Connection cookie; it stays 0 until the owner stores the value returned by Advise.
	/// </summary>
	public int m_dwCookie = 0;

	/// <summary>
	/// The ref Array parameters are passed on by reference, so a handler that assigns a new array
	/// also changes the caller's variable.
	/// </summary>
	public void AlarmStatus(int codeChan, ref Array alarmMeasuredValue1, ref Array alarmMeasuredValue2, ref Array alarmGateStatus)
	{
		if (null != m_AlarmStatusDelegate)
		{
			m_AlarmStatusDelegate(codeChan, ref alarmMeasuredValue1, ref alarmMeasuredValue2, ref alarmGateStatus);
		}
		return;
	}

	public void DBChanged(ref Array chan, ref Array param)
	{
		if (null != m_DBChangedDelegate)
		{
			m_DBChangedDelegate(ref chan, ref param);
		}
		return;
	}

	public void DInputStatus(int status, ref Array startStop, ref Array pauseResume)
	{
		if (null != m_DInputStatusDelegate)
		{
			m_DInputStatusDelegate(status, ref startStop, ref pauseResume);
		}
		return;
	}

	/// <summary>
	/// Strings and ints are passed by value, so the handler's changes to them do not reach the
	/// caller.
	/// </summary>
	public void ErrorState(int eventType, string mesString0, int eventDispFlag, int errorOccurrence, string urlPath)
	{
		if (null != m_ErrorStateDelegate)
		{
			m_ErrorStateDelegate(eventType, mesString0, eventDispFlag, errorOccurrence, urlPath);
		}
		return;
	}

	public void NumberOfPFW(int pfwInfoNum, short pfwNum)
	{
		if (null != m_NumberOfPFWDelegate)
		{
			m_NumberOfPFWDelegate(pfwInfoNum, pfwNum);
		}
		return;
	}

	public void SequenceStatus(COSEQ_STATUS2 sequenceStatus, ref Array startStatus, ref Array fatiguedSinceStart, ref Array fatiguedSinceResume, ref Array cyclesSinceResume, ref Array numCycles)
	{
		if (null != m_SequenceStatusDelegate)
		{
			m_SequenceStatusDelegate(sequenceStatus, ref startStatus, ref fatiguedSinceStart, ref fatiguedSinceResume, ref cyclesSinceResume, ref numCycles);
		}
		return;
	}

	public void SystemStatus(COSYS_STATUS2 status)
	{
		if (null != m_SystemStatusDelegate)
		{
			m_SystemStatusDelegate(status);
		}
		return;
	}

	public void Termination(short alarmCode, string alarmString)
	{
		if (null != m_TerminationDelegate)
		{
			m_TerminationDelegate(alarmCode, alarmString);
		}
		return;
	}

	public void VLossStatus(int status, ref Array startVloss, ref Array endVloss, ref Array startVlossCyc)
	{
		if (null != m_VLossStatusDelegate)
		{
			m_VLossStatusDelegate(status, ref startVloss, ref endVloss, ref startVlossCyc);
		}
		return;
	}

	/// <summary>
	/// The constructor is internal, so only code in this assembly can create sinks.
	/// </summary>
	internal _ICOSX850Disp2Events_SinkHelper()
	{
	}
}
}
