/*
 * The event interfaces and coclass interfaces that the classes of this listing implement but that
 * the listing does not hold. The coclass interfaces join each class's default interface and its
 * event interface, in the form of an imported type library. The event interfaces link their source
 * interface to its event provider. _ICOSX850Disp3Events_Event declares the events of the controller's
 * server (COSX850Disp3Class, its provider, and the stand-in of stubs/SX850); the others declare
 * none: the other ComImport classes of the listing declare none, and their providers are partly
 * written as add_/remove_ methods, which cannot implement a C# event by themselves.
 */
using System.Runtime.InteropServices;

namespace SX850Lib
{
    [ComEventInterface(typeof(ISX850Event), typeof(ISX850Event_EventProvider)), ComVisible(false), TypeLibType(16)]
    public interface ISX850Event_Event
    {
    }

    [ComEventInterface(typeof(ISX850Event2), typeof(ISX850Event2_EventProvider)), ComVisible(false), TypeLibType(16)]
    public interface ISX850Event2_Event
    {
    }

    [ComEventInterface(typeof(ISX850Event2a), typeof(ISX850Event2a_EventProvider)), ComVisible(false), TypeLibType(16)]
    public interface ISX850Event2a_Event
    {
    }

    [ComEventInterface(typeof(ISX850Event3), typeof(ISX850Event3_EventProvider)), ComVisible(false), TypeLibType(16)]
    public interface ISX850Event3_Event
    {
    }

    [ComEventInterface(typeof(_ICOSX850DispEvents), typeof(_ICOSX850DispEvents_EventProvider)), ComVisible(false), TypeLibType(16)]
    public interface _ICOSX850DispEvents_Event
    {
    }

    [ComEventInterface(typeof(_ICOSX850Disp2Events), typeof(_ICOSX850Disp2Events_EventProvider)), ComVisible(false), TypeLibType(16)]
    public interface _ICOSX850Disp2Events_Event
    {
    }

    [ComEventInterface(typeof(_ICOSX850Disp3Events), typeof(_ICOSX850Disp3Events_EventProvider)), ComVisible(false), TypeLibType(16)]
    public interface _ICOSX850Disp3Events_Event
    {
        event _ICOSX850Disp3Events_AlarmStatusEventHandler AlarmStatus;
        event _ICOSX850Disp3Events_DBChangedEventHandler DBChanged;
        event _ICOSX850Disp3Events_DInputStatusEventHandler DInputStatus;
        event _ICOSX850Disp3Events_ErrorStateEventHandler ErrorState;
        event _ICOSX850Disp3Events_NumberOfPFWEventHandler NumberOfPFW;
        event _ICOSX850Disp3Events_SequenceStatusEventHandler SequenceStatus;
        event _ICOSX850Disp3Events_SystemStatusEventHandler SystemStatus;
        event _ICOSX850Disp3Events_TerminationEventHandler Termination;
        event _ICOSX850Disp3Events_VLossStatusEventHandler VLossStatus;
    }

    [ComImport, Guid("EB1AAF62-19FA-11D4-BD73-0008C70A81C1"), CoClass(typeof(COSX850Class))]
    public interface COSX850 : ISX850Settings, ISX850Event_Event
    {
    }

    [ComImport, Guid("71E2042D-17A4-11D4-BD73-0008C70A81C1"), CoClass(typeof(COSX850DispClass))]
    public interface COSX850Disp : ICOSX850Disp, _ICOSX850DispEvents_Event
    {
    }

    [ComImport, Guid("8FBF9FD6-3C27-41E2-BFD7-D4FE93742A4D"), CoClass(typeof(COSX850Disp2Class))]
    public interface COSX850Disp2 : ICOSX850Disp2, _ICOSX850Disp2Events_Event
    {
    }

    [ComImport, Guid("52B96C68-BBB3-4E39-9E82-5171603DE5C6"), CoClass(typeof(COSX850Disp3Class))]
    public interface COSX850Disp3 : ICOSX850Disp3, _ICOSX850Disp3Events_Event
    {
    }

    [ComImport, Guid("444277C3-183F-11D4-BD73-0008C70A81C1"), CoClass(typeof(COSYS_STATUSClass))]
    public interface COSYS_STATUS : ISYS_STATUS
    {
    }

    [ComImport, Guid("2F0FA8D7-2632-467A-8762-BF1E7BB5C0C3"), CoClass(typeof(COSYS_STATUS2Class))]
    public interface COSYS_STATUS2 : ISYS_STATUS2
    {
    }

    [ComImport, Guid("70E4E528-968A-44A5-AF78-0859D88FC540"), CoClass(typeof(COSYS_STATUS3Class))]
    public interface COSYS_STATUS3 : ISYS_STATUS3
    {
    }

    [ComImport, Guid("B43F2BEB-A163-4869-ABAB-3F576F78FC02"), CoClass(typeof(COSEQ_STATUS2Class))]
    public interface COSEQ_STATUS2 : ISEQ_STATUS2
    {
    }

    /// <summary>
    /// Status of a sequence, as _ICOSX850DispEvents hands it on. The listing holds neither its class
    /// nor its default interface, so it is not imported.
    /// </summary>
    public interface COSEQ_STATUS
    {
    }
}
