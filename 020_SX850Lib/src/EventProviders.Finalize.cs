/*
 * The Finalize method that the Dispose of six event providers calls and that the listing does not
 * hold. Like the Dispose of ISX850Event3_EventProvider, it unadvises every sink by its cookie and
 * releases the connection point, under the provider's lock; with nothing subscribed it does
 * nothing, and a later add connects again through Init.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace SX850Lib
{
    internal static class EventProviderRelease
    {
        internal static void Release(object provider, ref ComTypes.IConnectionPoint connectionPoint, ref ArrayList sinks, Func<object, int> cookie)
        {
            lock (provider)
            {
                if (connectionPoint == null)
                    return;
                if (sinks != null)
                {
                    foreach (object sink in sinks)
                        connectionPoint.Unadvise(cookie(sink));
                    sinks = null;
                }
                Marshal.ReleaseComObject(connectionPoint);
                connectionPoint = null;
            }
        }
    }

    internal sealed partial class ISX850Event_EventProvider
    {
        private new void Finalize() => EventProviderRelease.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, sink => ((ISX850Event_SinkHelper)sink).m_dwCookie);
    }

    internal sealed partial class ISX850Event2_EventProvider
    {
        private new void Finalize() => EventProviderRelease.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, sink => ((ISX850Event2_SinkHelper)sink).m_dwCookie);
    }

    internal sealed partial class ISX850Event2a_EventProvider
    {
        private new void Finalize() => EventProviderRelease.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, sink => ((ISX850Event2a_SinkHelper)sink).m_dwCookie);
    }

    internal sealed partial class _ICOSX850DispEvents_EventProvider
    {
        private new void Finalize() => EventProviderRelease.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, sink => ((_ICOSX850DispEvents_SinkHelper)sink).m_dwCookie);
    }

    internal sealed partial class _ICOSX850Disp2Events_EventProvider
    {
        private new void Finalize() => EventProviderRelease.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, sink => ((_ICOSX850Disp2Events_SinkHelper)sink).m_dwCookie);
    }

    internal sealed partial class _ICOSX850Disp3Events_EventProvider
    {
        private new void Finalize() => EventProviderRelease.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, sink => ((_ICOSX850Disp3Events_SinkHelper)sink).m_dwCookie);
    }
}
