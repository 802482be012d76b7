/*
 * Declares the player's COM event source interfaces and binds them to .NET events. A caller
 * subscribes through an _Event interface. The provider's add method looks up the source's
 * connection point once, gives each handler its own sink helper and advises it, keeping the
 * returned cookie. Remove unadvises the first helper that holds an equal delegate and, once the
 * list empties, releases the connection point. Every add, remove and finalizer run locks the
 * provider, because they share the helper list and the connection point. Dispose runs the
 * finalizer, which unadvises whatever is left.
 */
namespace iTunesLib
{
    using System.Runtime.InteropServices;
    using System;

    /// <summary>
    /// Why the player stopped taking COM calls; passed to OnCOMCallsDisabledEvent.
    /// </summary>
    public enum ITCOMDisabledReason
    {
        ITCOMDisabledReasonOther = 0,
        ITCOMDisabledReasonDialog = 1,
        ITCOMDisabledReasonQuitting = 2,
    }

    /// <summary>
    /// The player's source interface. Its sinks are advised on the connection point found by this IID.
    /// </summary>
    [ComImport]
    [Guid("5846EB78-317E-4B6F-B0C3-11EE8C8FEEF2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IiTunesEvents
    {
        /// <summary>
        /// The source calls each method through IDispatch by its DispId. These numbers, not the
        /// method order or names, decide which method an event reaches, so they must match the
        /// source's type library.
        /// </summary>
        [DispId(1)]
        void OnDatabaseChangedEvent([In, MarshalAs(UnmanagedType.Struct)] object deletedObjectIDs, [In, MarshalAs(UnmanagedType.Struct)] object changedObjectIDs);
        [DispId(2)]
        void OnPlayerPlayEvent([In, MarshalAs(UnmanagedType.Struct)] object iTrack);
        [DispId(3)]
        void OnPlayerStopEvent([In, MarshalAs(UnmanagedType.Struct)] object iTrack);
        [DispId(4)]
        void OnPlayerPlayingTrackChangedEvent([In, MarshalAs(UnmanagedType.Struct)] object iTrack);
        [DispId(5)]
        void OnUserInterfaceEnabledEvent();
        /// <summary>
        /// The reason arrives as an ITCOMDisabledReason value, 0 to 2 as declared above.
        /// </summary>
        [DispId(6)]
        void OnCOMCallsDisabledEvent([In] iTunesLib.ITCOMDisabledReason reason);
        [DispId(7)]
        void OnCOMCallsEnabledEvent();
        [DispId(8)]
        void OnQuittingEvent();
        [DispId(9)]
        void OnAboutToPromptUserToQuitEvent();
        [DispId(10)]
        void OnSoundVolumeChangedEvent([In] int newVolume);
    }

    /// <summary>
    /// Each delegate has the parameters of one source method, so a handler receives exactly what
    /// the source passes. ComVisible(false) keeps these .NET-only types out of COM.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IiTunesEvents_OnDatabaseChangedEventEventHandler(object deletedObjectIDs, object changedObjectIDs);
    [ComVisible(false)]
    public delegate void _IiTunesEvents_OnPlayerPlayEventEventHandler(object iTrack);
    [ComVisible(false)]
    public delegate void _IiTunesEvents_OnPlayerStopEventEventHandler(object iTrack);
    [ComVisible(false)]
    public delegate void _IiTunesEvents_OnPlayerPlayingTrackChangedEventEventHandler(object iTrack);
    [ComVisible(false)]
    public delegate void _IiTunesEvents_OnUserInterfaceEnabledEventEventHandler();
    [ComVisible(false)]
    public delegate void _IiTunesEvents_OnCOMCallsDisabledEventEventHandler(iTunesLib.ITCOMDisabledReason reason);
    [ComVisible(false)]
    public delegate void _IiTunesEvents_OnCOMCallsEnabledEventEventHandler();
    [ComVisible(false)]
    public delegate void _IiTunesEvents_OnQuittingEventEventHandler();
    [ComVisible(false)]
    public delegate void _IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler();
    [ComVisible(false)]
    public delegate void _IiTunesEvents_OnSoundVolumeChangedEventEventHandler(int newVolume);

    /// <summary>
    /// The events of _IiTunesEvents as .NET events. The runtime reads ComEventInterface to create
    /// the provider, with the player object as its container, when a caller casts the player to
    /// this interface.
    /// </summary>
    [ComEventInterface(typeof(iTunesLib._IiTunesEvents), typeof(iTunesLib._IiTunesEvents_EventProvider))]
    [ComVisible(false)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IiTunesEvents_Event
    {
        /// <summary>
        /// There is one event per source method. Subscribing goes through the provider's explicit
        /// implementation below, not through a field.
        /// </summary>
        event iTunesLib._IiTunesEvents_OnDatabaseChangedEventEventHandler OnDatabaseChangedEvent;
        event iTunesLib._IiTunesEvents_OnPlayerPlayEventEventHandler OnPlayerPlayEvent;
        event iTunesLib._IiTunesEvents_OnPlayerStopEventEventHandler OnPlayerStopEvent;
        event iTunesLib._IiTunesEvents_OnPlayerPlayingTrackChangedEventEventHandler OnPlayerPlayingTrackChangedEvent;
        event iTunesLib._IiTunesEvents_OnUserInterfaceEnabledEventEventHandler OnUserInterfaceEnabledEvent;
        event iTunesLib._IiTunesEvents_OnCOMCallsDisabledEventEventHandler OnCOMCallsDisabledEvent;
        event iTunesLib._IiTunesEvents_OnCOMCallsEnabledEventEventHandler OnCOMCallsEnabledEvent;
        event iTunesLib._IiTunesEvents_OnQuittingEventEventHandler OnQuittingEvent;
        event iTunesLib._IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler OnAboutToPromptUserToQuitEvent;
        event iTunesLib._IiTunesEvents_OnSoundVolumeChangedEventEventHandler OnSoundVolumeChangedEvent;
    }

    internal sealed partial class _IiTunesEvents_EventProvider
    {
        // The events of _IiTunesEvents_Event hand on to the add_ and remove_ methods.
        event iTunesLib._IiTunesEvents_OnDatabaseChangedEventEventHandler iTunesLib._IiTunesEvents_Event.OnDatabaseChangedEvent
        {
            add { add_OnDatabaseChangedEvent(value); }
            remove { remove_OnDatabaseChangedEvent(value); }
        }
        event iTunesLib._IiTunesEvents_OnPlayerPlayEventEventHandler iTunesLib._IiTunesEvents_Event.OnPlayerPlayEvent
        {
            add { add_OnPlayerPlayEvent(value); }
            remove { remove_OnPlayerPlayEvent(value); }
        }
        event iTunesLib._IiTunesEvents_OnPlayerStopEventEventHandler iTunesLib._IiTunesEvents_Event.OnPlayerStopEvent
        {
            add { add_OnPlayerStopEvent(value); }
            remove { remove_OnPlayerStopEvent(value); }
        }
        event iTunesLib._IiTunesEvents_OnPlayerPlayingTrackChangedEventEventHandler iTunesLib._IiTunesEvents_Event.OnPlayerPlayingTrackChangedEvent
        {
            add { add_OnPlayerPlayingTrackChangedEvent(value); }
            remove { remove_OnPlayerPlayingTrackChangedEvent(value); }
        }
        event iTunesLib._IiTunesEvents_OnUserInterfaceEnabledEventEventHandler iTunesLib._IiTunesEvents_Event.OnUserInterfaceEnabledEvent
        {
            add { add_OnUserInterfaceEnabledEvent(value); }
            remove { remove_OnUserInterfaceEnabledEvent(value); }
        }
        event iTunesLib._IiTunesEvents_OnCOMCallsDisabledEventEventHandler iTunesLib._IiTunesEvents_Event.OnCOMCallsDisabledEvent
        {
            add { add_OnCOMCallsDisabledEvent(value); }
            remove { remove_OnCOMCallsDisabledEvent(value); }
        }
        event iTunesLib._IiTunesEvents_OnCOMCallsEnabledEventEventHandler iTunesLib._IiTunesEvents_Event.OnCOMCallsEnabledEvent
        {
            add { add_OnCOMCallsEnabledEvent(value); }
            remove { remove_OnCOMCallsEnabledEvent(value); }
        }
        event iTunesLib._IiTunesEvents_OnQuittingEventEventHandler iTunesLib._IiTunesEvents_Event.OnQuittingEvent
        {
            add { add_OnQuittingEvent(value); }
            remove { remove_OnQuittingEvent(value); }
        }
        event iTunesLib._IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler iTunesLib._IiTunesEvents_Event.OnAboutToPromptUserToQuitEvent
        {
            add { add_OnAboutToPromptUserToQuitEvent(value); }
            remove { remove_OnAboutToPromptUserToQuitEvent(value); }
        }
        event iTunesLib._IiTunesEvents_OnSoundVolumeChangedEventEventHandler iTunesLib._IiTunesEvents_Event.OnSoundVolumeChangedEvent
        {
            add { add_OnSoundVolumeChangedEvent(value); }
            remove { remove_OnSoundVolumeChangedEvent(value); }
        }

        // Run by Dispose through reflection, or by the collector. Every helper still in the list
        // is unadvised and the connection point is released, as the last remove does. A finalizer
        // must not throw, so a failing Unadvise or release is swallowed.
        ~_IiTunesEvents_EventProvider()
        {
            // This is the same lock the add and remove methods take. When Dispose runs this, it
            // cannot interleave with a subscription on another thread.
            lock (this)
            {
                try
                {
                    // A null connection point means no handler was added, or the last one was
                    // already removed, so there is nothing to unadvise or release.
                    if (m_ConnectionPoint != null)
                    {
                        // Helpers for every event of the interface share this list, and each is
                        // unadvised by its own cookie.
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            iTunesLib._IiTunesEvents_SinkHelper helper = ((iTunesLib._IiTunesEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        }
                        // Clearing both fields lets a later add run Init again and start a new
                        // connection.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Source interface of a track conversion, which reports its progress and its end.
    /// </summary>
    [ComImport]
    [Guid("5C47A705-8E8A-45A1-9EED-71C993F0BF60")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IITConvertOperationStatusEvents
    {
        /// <summary>
        /// Progress is reported as a message with two counts, for example 512 of 2048 bytes. DispId
        /// 1 and 2 must match the source's numbering.
        /// </summary>
        [DispId(1)]
        void OnConvertOperationStatusChangedEvent([In, MarshalAs(UnmanagedType.BStr)] string statusMessage, [In] int bytesDownloaded, [In] int bytesTotal);
        [DispId(2)]
        void OnConvertOperationCompleteEvent();
    }

    /// <summary>
    /// Same pattern as the player's delegates: one delegate per source method, hidden from COM.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IITConvertOperationStatusEvents_OnConvertOperationStatusChangedEventEventHandler(string statusMessage, int bytesDownloaded, int bytesTotal);
    [ComVisible(false)]
    public delegate void _IITConvertOperationStatusEvents_OnConvertOperationCompleteEventEventHandler();

    /// <summary>
    /// The events of _IITConvertOperationStatusEvents as .NET events, bound through
    /// _IITConvertOperationStatusEvents_EventProvider as the player's events are.
    /// </summary>
    [ComEventInterface(typeof(iTunesLib._IITConvertOperationStatusEvents), typeof(iTunesLib._IITConvertOperationStatusEvents_EventProvider))]
    [ComVisible(false)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IITConvertOperationStatusEvents_Event
    {
        /// <summary>
        /// Both events share one provider, one helper list and one connection point.
        /// </summary>
        event iTunesLib._IITConvertOperationStatusEvents_OnConvertOperationStatusChangedEventEventHandler OnConvertOperationStatusChangedEvent;
        event iTunesLib._IITConvertOperationStatusEvents_OnConvertOperationCompleteEventEventHandler OnConvertOperationCompleteEvent;
    }

    /// <summary>
    /// Advises _IITConvertOperationStatusEvents_SinkHelper objects on the conversion's connection
    /// point, on the pattern of _IiTunesEvents_EventProvider: one helper per handler, the
    /// connection point looked up at the first add and released at the last remove.
    /// </summary>
    internal sealed class _IITConvertOperationStatusEvents_EventProvider : iTunesLib._IITConvertOperationStatusEvents_Event, System.IDisposable
    {
        /// <summary>
        /// This holds one sink helper per subscribed handler, for either event. It is null before
        /// the first add and after the last remove, and is set and cleared together with
        /// m_ConnectionPoint.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Set once by the constructor from the object the runtime passes in. It is kept for the
        /// life of the provider so Init can look up the connection point again after a release.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// The connection point of _IITConvertOperationStatusEvents. Non-null exactly while
        /// m_aEventSinkHelpers is non-null.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        // Initializes the IConnectionPoint for the source interface
        private void Init()
        {
            // The lookup writes to a local first, so the field changes only if FindConnectionPoint
            // returns.
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
            System.Guid tmpGuid;
            // A failing lookup throws and leaves m_ConnectionPoint null, so the next add calls Init
            // again.
            tmpGuid = typeof(iTunesLib._IITConvertOperationStatusEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out tmp);
            // The list is created only after a successful lookup, which keeps the two fields set
            // together.
            m_ConnectionPoint = tmp;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        // Adds a new SinkHelper to the list of event receivers for _IITConvertOperationStatusEvents::OnConvertOperationStatusChangedEvent
        public void add_OnConvertOperationStatusChangedEvent(iTunesLib._IITConvertOperationStatusEvents_OnConvertOperationStatusChangedEventEventHandler handler)
        {
            // This lock serializes add, remove and the finalizer on this provider, since they all
            // read and replace the same two fields.
            lock (this)
            {
                // The connection point is looked up only on the first add, or on the first add
                // after the last remove released it.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Each handler gets its own helper and its own Advise, so adding three handlers
                // makes three connections with three cookies.
                iTunesLib._IITConvertOperationStatusEvents_SinkHelper helper = new iTunesLib._IITConvertOperationStatusEvents_SinkHelper();
                int cookie = 0;
                // The cookie returned by Advise is the only way to find this connection again for
                // Unadvise, so it is stored on the helper.
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Only this event's delegate field is set. The helper's other delegate field stays
                // null, which is why the remove methods test for null before Equals.
                helper.m_OnConvertOperationStatusChangedEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        // Removes a SinkHelper from the list of event receivers for _IITConvertOperationStatusEvents::OnConvertOperationStatusChangedEvent
        public void remove_OnConvertOperationStatusChangedEvent(iTunesLib._IITConvertOperationStatusEvents_OnConvertOperationStatusChangedEventEventHandler handler)
        {
            lock (this)
            {
                // A null list means nothing was ever added or everything was removed, so removing
                // any handler is then a no-op.
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        iTunesLib._IITConvertOperationStatusEvents_SinkHelper helper = ((iTunesLib._IITConvertOperationStatusEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Helpers made for OnConvertOperationCompleteEvent have a null here and
                        // are skipped.
                        if (helper.m_OnConvertOperationStatusChangedEventDelegate != null)
                        {
                            // Delegate equality compares the target and method, so a separately
                            // created lambda with the same body does not match. A handler added
                            // twice has two helpers, and one remove takes out only the first.
                            if (helper.m_OnConvertOperationStatusChangedEventDelegate.Equals(handler))
                            {
                                // RemoveAt shifts the later items down, which is harmless because
                                // the loop breaks right after.
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // count was read before RemoveAt, so 1 means the list is now
                                // empty. With one status handler and one complete handler, count
                                // is 2, and the connection stays until the other is removed too.
                                if (count == 1)
                                {
                                    // We are done, there are no more event receivers
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Adds a new SinkHelper to the list of event receivers for _IITConvertOperationStatusEvents::OnConvertOperationCompleteEvent
        public void add_OnConvertOperationCompleteEvent(iTunesLib._IITConvertOperationStatusEvents_OnConvertOperationCompleteEventEventHandler handler)
        {
            // Same locking as the status-event add, over the same list and connection point.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Same steps as add_OnConvertOperationStatusChangedEvent: own helper, Advise,
                // stored cookie. Only the complete-event delegate is set.
                iTunesLib._IITConvertOperationStatusEvents_SinkHelper helper = new iTunesLib._IITConvertOperationStatusEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnConvertOperationCompleteEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        // Removes a SinkHelper from the list of event receivers for _IITConvertOperationStatusEvents::OnConvertOperationCompleteEvent
        public void remove_OnConvertOperationCompleteEvent(iTunesLib._IITConvertOperationStatusEvents_OnConvertOperationCompleteEventEventHandler handler)
        {
            // Mirrors remove_OnConvertOperationStatusChangedEvent. The search matches only helpers
            // whose complete-event delegate is set.
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        iTunesLib._IITConvertOperationStatusEvents_SinkHelper helper = ((iTunesLib._IITConvertOperationStatusEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (helper.m_OnConvertOperationCompleteEventDelegate != null)
                        {
                            if (helper.m_OnConvertOperationCompleteEventDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // As in the other remove, the connection point is released only
                                // when this was the last helper of either event.
                                if (count == 1)
                                {
                                    // We are done, there are no more event receivers
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The explicit events forward to the public add_ and remove_ methods, so a subscription
        /// through the interface and a direct call behave the same.
        /// </summary>
        event iTunesLib._IITConvertOperationStatusEvents_OnConvertOperationStatusChangedEventEventHandler iTunesLib._IITConvertOperationStatusEvents_Event.OnConvertOperationStatusChangedEvent
        {
            add { add_OnConvertOperationStatusChangedEvent(value); }
            remove { remove_OnConvertOperationStatusChangedEvent(value); }
        }
        event iTunesLib._IITConvertOperationStatusEvents_OnConvertOperationCompleteEventEventHandler iTunesLib._IITConvertOperationStatusEvents_Event.OnConvertOperationCompleteEvent
        {
            add { add_OnConvertOperationCompleteEvent(value); }
            remove { remove_OnConvertOperationCompleteEvent(value); }
        }

        /// <summary>
        /// The container is the object the runtime passes when the caller casts to the _Event
        /// interface. No connection is made here; the first add does that.
        /// </summary>
        public _IITConvertOperationStatusEvents_EventProvider(object container)
        {
            // The cast queries the object for IConnectionPointContainer and throws if it has none.
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }

        // Unadvises every helper still in the list and releases the connection point, never throwing.
        ~_IITConvertOperationStatusEvents_EventProvider()
        {
            // Same lock and same steps as the player provider's finalizer. If nothing is advised,
            // it does nothing.
            lock (this)
            {
                try
                {
                    if (m_ConnectionPoint != null)
                    {
                        // This unadvises helpers of both events, each by its stored cookie.
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            iTunesLib._IITConvertOperationStatusEvents_SinkHelper helper = ((iTunesLib._IITConvertOperationStatusEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// A finalizer cannot be called directly from C#, so Dispose looks it up by name through
        /// reflection and invokes it on this instance.
        /// </summary>
        public void Dispose()
        {
            // This runs the cleanup now under the provider's lock. A second Dispose runs it again
            // but finds the connection point null.
            GetType().GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            // The cleanup has already run, so the collector is told not to run the finalizer
            // again.
            System.GC.SuppressFinalize(this);
        }
    }
}
