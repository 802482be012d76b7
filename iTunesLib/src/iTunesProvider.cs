/*
 * Connects COM event callbacks from the iTunesLib type library to .NET delegates. A provider
 * object wraps a COM object that it casts to IConnectionPointContainer. On the first add_ call it
 * looks up the connection point for the _IiTunesEvents source interface. Each subscription then
 * gets a fresh sink helper, which is registered with Advise and stores the returned cookie and the
 * one delegate it forwards to. When COM calls a helper's interface methods, each method invokes
 * its stored delegate if one is set. Removal finds a helper with an equal delegate, calls Unadvise
 * with its cookie, and releases the connection point once the last helper is gone, so the next add
 * starts again from Init.
 */
namespace iTunesLib
{
    using System.Runtime.InteropServices;
    using System;

    /// <summary>
    /// ClassInterfaceType.None means no class interface is generated, so COM reaches this class
    /// only through the _IiTunesEvents interface it implements; FHidden keeps it out of type
    /// library browsing. The provider creates one instance per subscription and fills one delegate
    /// field on it, so each helper is a separate COM connection that forwards a single event kind.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IiTunesEvents_SinkHelper : iTunesLib._IiTunesEvents
    {
        /// <summary>
        /// Connection identifier returned by IConnectionPoint.Advise; it is kept here because
        /// Unadvise needs the same value to disconnect this helper. It stays 0 until the provider
        /// assigns it after Advise returns.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// These fields are public so the provider can assign them directly after Advise; a null
        /// field means this helper ignores the matching callback.
        /// </summary>
        public iTunesLib._IiTunesEvents_OnDatabaseChangedEventEventHandler m_OnDatabaseChangedEventDelegate;                               // for _IiTunesEvents::OnDatabaseChangedEvent
        public iTunesLib._IiTunesEvents_OnPlayerPlayEventEventHandler m_OnPlayerPlayEventDelegate;                                         // for _IiTunesEvents::OnPlayerPlayEvent
        public iTunesLib._IiTunesEvents_OnPlayerStopEventEventHandler m_OnPlayerStopEventDelegate;                                         // for _IiTunesEvents::OnPlayerStopEvent
        public iTunesLib._IiTunesEvents_OnPlayerPlayingTrackChangedEventEventHandler m_OnPlayerPlayingTrackChangedEventDelegate;           // for _IiTunesEvents::OnPlayerPlayingTrackChangedEvent
        public iTunesLib._IiTunesEvents_OnUserInterfaceEnabledEventEventHandler m_OnUserInterfaceEnabledEventDelegate;                     // for _IiTunesEvents::OnUserInterfaceEnabledEvent
        public iTunesLib._IiTunesEvents_OnCOMCallsDisabledEventEventHandler m_OnCOMCallsDisabledEventDelegate;                             // for _IiTunesEvents::OnCOMCallsDisabledEvent
        public iTunesLib._IiTunesEvents_OnCOMCallsEnabledEventEventHandler m_OnCOMCallsEnabledEventDelegate;                               // for _IiTunesEvents::OnCOMCallsEnabledEvent
        public iTunesLib._IiTunesEvents_OnQuittingEventEventHandler m_OnQuittingEventDelegate;                                             // for _IiTunesEvents::OnQuittingEvent
        public iTunesLib._IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler m_OnAboutToPromptUserToQuitEventDelegate;               // for _IiTunesEvents::OnAboutToPromptUserToQuitEvent
        public iTunesLib._IiTunesEvents_OnSoundVolumeChangedEventEventHandler m_OnSoundVolumeChangedEventDelegate;                         // for _IiTunesEvents::OnSoundVolumeChangedEvent

        /// <summary>
        /// Internal, so only code in this assembly creates helpers; the provider does so in every
        /// add_ method before calling Advise.
        /// </summary>
        internal _IiTunesEvents_SinkHelper()
        {
            // The cookie and every delegate slot start at their defaults, so a new helper forwards
            // nothing until the provider assigns a handler.
            m_dwCookie = 0;
            m_OnDatabaseChangedEventDelegate = null;
            m_OnPlayerPlayEventDelegate = null;
            m_OnPlayerStopEventDelegate = null;
            m_OnPlayerPlayingTrackChangedEventDelegate = null;
            m_OnUserInterfaceEnabledEventDelegate = null;
            m_OnCOMCallsDisabledEventDelegate = null;
            m_OnCOMCallsEnabledEventDelegate = null;
            m_OnQuittingEventDelegate = null;
            m_OnAboutToPromptUserToQuitEventDelegate = null;
            m_OnSoundVolumeChangedEventDelegate = null;
        }

        // Methods for _IiTunesEvents::OnDatabaseChangedEvent

        public void OnDatabaseChangedEvent(object deletedObjectIDs, object changedObjectIDs)
        {
            // COM calls every advised sink for each event, including helpers made for other event
            // kinds; the null check lets those helpers return without doing anything. Both ID
            // arguments arrive as untyped objects and are passed on unchanged.
            if (m_OnDatabaseChangedEventDelegate != null)
            {
                m_OnDatabaseChangedEventDelegate(deletedObjectIDs, changedObjectIDs);
            }
        }
        // Methods for _IiTunesEvents::OnPlayerPlayEvent

        public void OnPlayerPlayEvent(object iTrack)
        {
            // Only a helper whose play slot was set forwards the call; the track object is handed
            // over as received, with no conversion to a track type.
            if (m_OnPlayerPlayEventDelegate != null)
            {
                m_OnPlayerPlayEventDelegate(iTrack);
            }
        }
        // Methods for _IiTunesEvents::OnPlayerStopEvent

        public void OnPlayerStopEvent(object iTrack)
        {
            // Same rule as the play callback: the track object goes to the stop handler untouched,
            // and helpers without a stop handler ignore the call.
            if (m_OnPlayerStopEventDelegate != null)
            {
                m_OnPlayerStopEventDelegate(iTrack);
            }
        }
        // Methods for _IiTunesEvents::OnPlayerPlayingTrackChangedEvent

        public void OnPlayerPlayingTrackChangedEvent(object iTrack)
        {
            // Forwards the track object on a track change; the null check lets every other helper
            // on the same connection point skip it.
            if (m_OnPlayerPlayingTrackChangedEventDelegate != null)
            {
                m_OnPlayerPlayingTrackChangedEventDelegate(iTrack);
            }
        }
        // Methods for _IiTunesEvents::OnUserInterfaceEnabledEvent

        public void OnUserInterfaceEnabledEvent()
        {
            // Parameterless callback; the helper only invokes the handler if this subscription was
            // made for this event.
            if (m_OnUserInterfaceEnabledEventDelegate != null)
            {
                m_OnUserInterfaceEnabledEventDelegate();
            }
        }
        // Methods for _IiTunesEvents::OnCOMCallsDisabledEvent

        public void OnCOMCallsDisabledEvent(iTunesLib.ITCOMDisabledReason reason)
        {
            // The reason is passed through as the ITCOMDisabledReason value the interface
            // declares, with no mapping or validation.
            if (m_OnCOMCallsDisabledEventDelegate != null)
            {
                m_OnCOMCallsDisabledEventDelegate(reason);
            }
        }
        // Methods for _IiTunesEvents::OnCOMCallsEnabledEvent

        public void OnCOMCallsEnabledEvent()
        {
            // Parameterless; it is subscribed and forwarded independently of the disabled callback
            // above, each through its own helper.
            if (m_OnCOMCallsEnabledEventDelegate != null)
            {
                m_OnCOMCallsEnabledEventDelegate();
            }
        }

        // Methods for _IiTunesEvents::OnQuittingEvent

        public void OnQuittingEvent()
        {
            // The handler runs synchronously inside the COM call; an exception from it leaves this
            // method and COM interop turns it into a failure result for the caller.
            if (m_OnQuittingEventDelegate != null)
            {
                m_OnQuittingEventDelegate();
            }
        }
        // Methods for _IiTunesEvents::OnAboutToPromptUserToQuitEvent

        public void OnAboutToPromptUserToQuitEvent()
        {
            // Like the other parameterless callbacks, nothing is passed in and nothing is
            // returned; the handler only learns that the event happened.
            if (m_OnAboutToPromptUserToQuitEventDelegate != null)
            {
                m_OnAboutToPromptUserToQuitEventDelegate();
            }
        }
        // Methods for _IiTunesEvents::OnSoundVolumeChangedEvent

        public void OnSoundVolumeChangedEvent(int newVolume)
        {
            // The new volume is passed as the raw int received from COM; no range check or scaling
            // happens here.
            if (m_OnSoundVolumeChangedEventDelegate != null)
            {
                m_OnSoundVolumeChangedEventDelegate(newVolume);
            }
        }
    }

    internal sealed partial class _IiTunesEvents_EventProvider : iTunesLib._IiTunesEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Holds one helper for each live subscription across all ten events. It is null before the
        /// first add and again after the last remove, in step with m_ConnectionPoint.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Set once by the constructor and never cleared; Init asks it for the connection point
        /// each time subscriptions start again from nothing.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Null means no subscription is active: every add_ tests it to decide whether Init must
        /// run, and remove releases and clears it when the list empties.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        // Initializes the IConnectionPoint for the source interface
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
            System.Guid tmpGuid;
            // The connection point is looked up by the source interface's ID alone.
            tmpGuid = typeof(iTunesLib._IiTunesEvents).GUID;
            // The connection point comes back through the out argument; if the container does not
            // support this source interface the COM call fails, and the exception leaves Init
            // before either field is changed.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out tmp);
            // Assigned only after the lookup returns, so a failed lookup leaves m_ConnectionPoint
            // null and the next add simply tries Init again.
            m_ConnectionPoint = tmp;

            // A fresh list each time, so a restart after the last removal begins with no helpers.
            // Init runs only while m_ConnectionPoint is null, which keeps the list and the
            // connection point created and discarded together.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        // Adds a new SinkHelper to the list of event receivers for _IiTunesEvents::OnDatabaseChangedEvent
        public void add_OnDatabaseChangedEvent(iTunesLib._IiTunesEvents_OnDatabaseChangedEventEventHandler handler)
        {
            // Locks the provider itself, so adds and removes on one provider run one at a time and
            // the lazy Init cannot run twice at once.
            lock (this)
            {
                // True on the very first subscription and again after the last one has been
                // removed; Init then finds the connection point and creates a new list.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A new helper for every call, even for a handler that is already subscribed:
                // adding the same delegate twice makes two connections and needs two removes.
                iTunesLib._IiTunesEvents_SinkHelper helper = new iTunesLib._IiTunesEvents_SinkHelper();
                int cookie = 0;
                // Advise connects the helper to the COM source, which may start calling it right
                // away. The delegate is assigned only afterwards, and until then the helper's null
                // check drops any event. If Advise throws, the helper is never added to the list.
                m_ConnectionPoint.Advise(helper, out cookie);
                // Saved on the helper so the matching remove can pass it to Unadvise.
                helper.m_dwCookie = cookie;
                helper.m_OnDatabaseChangedEventDelegate = handler;
                // Only once the helper is in the list can remove find the subscription.
                m_aEventSinkHelpers.Add(helper);
            }
        }
        // Removes a SinkHelper from the list of event receivers for _IiTunesEvents::OnDatabaseChangedEvent
        public void remove_OnDatabaseChangedEvent(iTunesLib._IiTunesEvents_OnDatabaseChangedEventEventHandler handler)
        {
            // Same lock as the add methods, so the list cannot change during this scan.
            lock (this)
            {
                // Null when nothing is subscribed, either never added or all removed, which makes
                // the call a no-op.
                if (m_aEventSinkHelpers != null)
                {
                    // Read before any removal. The loop breaks right after removing, so this stale
                    // count is never used to index the shorter list, and count == 1 below means
                    // the list is now empty.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        iTunesLib._IiTunesEvents_SinkHelper helper = ((iTunesLib._IiTunesEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Helpers made for other events have this slot null and are skipped, even
                        // if the same delegate object was subscribed to another event.
                        if (helper.m_OnDatabaseChangedEventDelegate != null)
                        {
                            // Delegate equality compares target and method, so a new delegate
                            // built from the same method on the same object still matches the
                            // subscribed one.
                            if (helper.m_OnDatabaseChangedEventDelegate.Equals(handler))
                            {
                                // The helper leaves the list first, then its COM connection is cut
                                // using the cookie Advise returned.
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // Example: with three subscriptions count is 3 and the connection
                                // point stays. With one, count is 1, the list is now empty, the
                                // connection point is released and both fields are cleared, so the
                                // next add runs Init again.
                                if (count == 1)
                                {
                                    // We are done, there are no more event receivers
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                // Only the first matching helper is removed; a handler added twice
                                // stays connected once after one remove.
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Adds a new SinkHelper to the list of event receivers for _IiTunesEvents::OnPlayerPlayEvent
        public void add_OnPlayerPlayEvent(iTunesLib._IiTunesEvents_OnPlayerPlayEventEventHandler handler)
        {
            lock (this)
            {
                // Same lazy setup as the other add methods; the first subscription to any of the
                // ten events creates the connection point that all of them share.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                iTunesLib._IiTunesEvents_SinkHelper helper = new iTunesLib._IiTunesEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Only the play slot is filled, so this helper forwards play callbacks and ignores
                // every other callback COM sends it.
                helper.m_OnPlayerPlayEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        // Removes a SinkHelper from the list of event receivers for _IiTunesEvents::OnPlayerPlayEvent
        public void remove_OnPlayerPlayEvent(iTunesLib._IiTunesEvents_OnPlayerPlayEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        iTunesLib._IiTunesEvents_SinkHelper helper = ((iTunesLib._IiTunesEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (helper.m_OnPlayerPlayEventDelegate != null)
                        {
                            // Matches by delegate equality within the play slot only.
                            if (helper.m_OnPlayerPlayEventDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // count is the size before RemoveAt, so 1 means this was the last
                                // subscription of any kind, not just the last play handler.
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

        // Adds a new SinkHelper to the list of event receivers for _IiTunesEvents::OnPlayerStopEvent
        public void add_OnPlayerStopEvent(iTunesLib._IiTunesEvents_OnPlayerStopEventEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                iTunesLib._IiTunesEvents_SinkHelper helper = new iTunesLib._IiTunesEvents_SinkHelper();
                int cookie = 0;
                // Each subscription gets its own cookie, and the helper list is the only place
                // these cookies are kept.
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Only the stop slot is set; the other nine stay null from the constructor.
                helper.m_OnPlayerStopEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        // Removes a SinkHelper from the list of event receivers for _IiTunesEvents::OnPlayerStopEvent
        public void remove_OnPlayerStopEvent(iTunesLib._IiTunesEvents_OnPlayerStopEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        iTunesLib._IiTunesEvents_SinkHelper helper = ((iTunesLib._IiTunesEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (helper.m_OnPlayerStopEventDelegate != null)
                        {
                            if (helper.m_OnPlayerStopEventDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                // Unadvise with this helper's cookie disconnects only this helper;
                                // other helpers keep receiving stop events.
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count == 1)
                                {
                                    // We are done, there are no more event receivers
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                // Stops at the first match, so any later helper holding an equal
                                // stop handler remains connected.
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Adds a new SinkHelper to the list of event receivers for _IiTunesEvents::OnPlayerPlayingTrackChangedEvent
        public void add_OnPlayerPlayingTrackChangedEvent(iTunesLib._IiTunesEvents_OnPlayerPlayingTrackChangedEventEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A separate helper and connection for this track-change subscription, even if
                // other events are already subscribed.
                iTunesLib._IiTunesEvents_SinkHelper helper = new iTunesLib._IiTunesEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Filling only this slot makes the helper ignore play, stop and every other
                // callback.
                helper.m_OnPlayerPlayingTrackChangedEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        // Removes a SinkHelper from the list of event receivers for _IiTunesEvents::OnPlayerPlayingTrackChangedEvent
        public void remove_OnPlayerPlayingTrackChangedEvent(iTunesLib._IiTunesEvents_OnPlayerPlayingTrackChangedEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        iTunesLib._IiTunesEvents_SinkHelper helper = ((iTunesLib._IiTunesEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (helper.m_OnPlayerPlayingTrackChangedEventDelegate != null)
                        {
                            // A handler subscribed to play or stop does not match here, because
                            // only this slot is compared.
                            if (helper.m_OnPlayerPlayingTrackChangedEventDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count == 1)
                                {
                                    // We are done, there are no more event receivers
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    // Clearing the list along with the connection point makes
                                    // later removes return early until a new add runs Init.
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Adds a new SinkHelper to the list of event receivers for _IiTunesEvents::OnUserInterfaceEnabledEvent
        public void add_OnUserInterfaceEnabledEvent(iTunesLib._IiTunesEvents_OnUserInterfaceEnabledEventEventHandler handler)
        {
            lock (this)
            {
                // Init runs here only if no subscription of any event exists at this moment.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                iTunesLib._IiTunesEvents_SinkHelper helper = new iTunesLib._IiTunesEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Parameterless handler; the helper invokes it with no arguments when COM calls
                // OnUserInterfaceEnabledEvent.
                helper.m_OnUserInterfaceEnabledEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        // Removes a SinkHelper from the list of event receivers for _IiTunesEvents::OnUserInterfaceEnabledEvent
        public void remove_OnUserInterfaceEnabledEvent(iTunesLib._IiTunesEvents_OnUserInterfaceEnabledEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        iTunesLib._IiTunesEvents_SinkHelper helper = ((iTunesLib._IiTunesEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (helper.m_OnUserInterfaceEnabledEventDelegate != null)
                        {
                            // A handler that is not found leaves the list and the connection
                            // untouched.
                            if (helper.m_OnUserInterfaceEnabledEventDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count == 1)
                                {
                                    // We are done, there are no more event receivers
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    // Both fields return to null, the same state as before the
                                    // first add.
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Adds a new SinkHelper to the list of event receivers for _IiTunesEvents::OnCOMCallsDisabledEvent
        public void add_OnCOMCallsDisabledEvent(iTunesLib._IiTunesEvents_OnCOMCallsDisabledEventEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // One helper per subscription; the cookie from Advise identifies it to the
                // connection point.
                iTunesLib._IiTunesEvents_SinkHelper helper = new iTunesLib._IiTunesEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // The handler later receives the reason exactly as passed by COM.
                helper.m_OnCOMCallsDisabledEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        // Removes a SinkHelper from the list of event receivers for _IiTunesEvents::OnCOMCallsDisabledEvent
        public void remove_OnCOMCallsDisabledEvent(iTunesLib._IiTunesEvents_OnCOMCallsDisabledEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        iTunesLib._IiTunesEvents_SinkHelper helper = ((iTunesLib._IiTunesEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (helper.m_OnCOMCallsDisabledEventDelegate != null)
                        {
                            // Matching goes by delegate equality in this slot only.
                            if (helper.m_OnCOMCallsDisabledEventDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count == 1)
                                {
                                    // We are done, there are no more event receivers
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    // After this, the provider holds no COM connection until the
                                    // next add.
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Adds a new SinkHelper to the list of event receivers for _IiTunesEvents::OnCOMCallsEnabledEvent
        public void add_OnCOMCallsEnabledEvent(iTunesLib._IiTunesEvents_OnCOMCallsEnabledEventEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                iTunesLib._IiTunesEvents_SinkHelper helper = new iTunesLib._IiTunesEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Only the enabled slot is set, so the helper ignores the disabled callback even
                // though both belong to the same interface.
                helper.m_OnCOMCallsEnabledEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        // Removes a SinkHelper from the list of event receivers for _IiTunesEvents::OnCOMCallsEnabledEvent
        public void remove_OnCOMCallsEnabledEvent(iTunesLib._IiTunesEvents_OnCOMCallsEnabledEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        iTunesLib._IiTunesEvents_SinkHelper helper = ((iTunesLib._IiTunesEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (helper.m_OnCOMCallsEnabledEventDelegate != null)
                        {
                            // Stops at the first equal handler; duplicates need one remove each.
                            if (helper.m_OnCOMCallsEnabledEventDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count == 1)
                                {
                                    // We are done, there are no more event receivers
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                // Exactly one helper is removed per call.
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Adds a new SinkHelper to the list of event receivers for _IiTunesEvents::OnQuittingEvent
        public void add_OnQuittingEvent(iTunesLib._IiTunesEvents_OnQuittingEventEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    // Shares the single connection point created by whichever add ran first.
                    Init();
                }
                iTunesLib._IiTunesEvents_SinkHelper helper = new iTunesLib._IiTunesEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // The quitting handler is the only delegate this helper will invoke.
                helper.m_OnQuittingEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        // Removes a SinkHelper from the list of event receivers for _IiTunesEvents::OnQuittingEvent
        public void remove_OnQuittingEvent(iTunesLib._IiTunesEvents_OnQuittingEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        iTunesLib._IiTunesEvents_SinkHelper helper = ((iTunesLib._IiTunesEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (helper.m_OnQuittingEventDelegate != null)
                        {
                            // Other helpers holding the same delegate for a different event are
                            // not affected.
                            if (helper.m_OnQuittingEventDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count == 1)
                                {
                                    // We are done, there are no more event receivers
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    // Resetting both fields restores the state the constructor
                                    // leaves, apart from the container.
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Adds a new SinkHelper to the list of event receivers for _IiTunesEvents::OnAboutToPromptUserToQuitEvent
        public void add_OnAboutToPromptUserToQuitEvent(iTunesLib._IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler handler)
        {
            lock (this)
            {
                // Lazy setup as in the other add methods.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                iTunesLib._IiTunesEvents_SinkHelper helper = new iTunesLib._IiTunesEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Parameterless; the handler is invoked with no arguments when the helper gets
                // this callback.
                helper.m_OnAboutToPromptUserToQuitEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        // Removes a SinkHelper from the list of event receivers for _IiTunesEvents::OnAboutToPromptUserToQuitEvent
        public void remove_OnAboutToPromptUserToQuitEvent(iTunesLib._IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        iTunesLib._IiTunesEvents_SinkHelper helper = ((iTunesLib._IiTunesEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (helper.m_OnAboutToPromptUserToQuitEventDelegate != null)
                        {
                            // Equality is checked only against this slot's delegate.
                            if (helper.m_OnAboutToPromptUserToQuitEventDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count == 1)
                                {
                                    // We are done, there are no more event receivers
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                // A later add starts over with a new connection point and a new
                                // list.
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Adds a new SinkHelper to the list of event receivers for _IiTunesEvents::OnSoundVolumeChangedEvent
        public void add_OnSoundVolumeChangedEvent(iTunesLib._IiTunesEvents_OnSoundVolumeChangedEventEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                iTunesLib._IiTunesEvents_SinkHelper helper = new iTunesLib._IiTunesEvents_SinkHelper();
                int cookie = 0;
                // Advise returns this helper's cookie; that cookie is the only value that can
                // later disconnect it.
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // The handler receives the volume value exactly as forwarded by the helper.
                helper.m_OnSoundVolumeChangedEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        // Removes a SinkHelper from the list of event receivers for _IiTunesEvents::OnSoundVolumeChangedEvent
        public void remove_OnSoundVolumeChangedEvent(iTunesLib._IiTunesEvents_OnSoundVolumeChangedEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        iTunesLib._IiTunesEvents_SinkHelper helper = ((iTunesLib._IiTunesEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (helper.m_OnSoundVolumeChangedEventDelegate != null)
                        {
                            // Compared by delegate equality, so the same method on the same target
                            // matches.
                            if (helper.m_OnSoundVolumeChangedEventDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count == 1)
                                {
                                    // We are done, there are no more event receivers
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    // Clears the list together with the connection point, keeping
                                    // the two fields in step.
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
        /// Stores the container only; no COM call happens until the first add_.
        /// </summary>
        public _IiTunesEvents_EventProvider(object container)
        {
            // Casting a COM object to IConnectionPointContainer performs a QueryInterface, which
            // throws InvalidCastException if the object does not support that interface.
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }
        public void Dispose()
        {
            // Looks up a non-public instance method named Finalize by reflection and invokes it on
            // this instance now, instead of waiting for the garbage collector to run it.
            GetType().GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            // Because the finalizer has just been called explicitly, this stops the garbage
            // collector from running it a second time.
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Same forwarding pattern as the _IiTunesEvents helper, for the two callbacks of
    /// _IITConvertOperationStatusEvents; COM sees the class only through that interface and FHidden
    /// keeps it out of type library browsing.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IITConvertOperationStatusEvents_SinkHelper : iTunesLib._IITConvertOperationStatusEvents
    {
        /// <summary>
        /// Cookie for this helper's connection; it is needed to Unadvise it and stays 0 until
        /// assigned.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Public so they can be assigned directly from outside; a null slot makes its callback a
        /// no-op.
        /// </summary>
        public iTunesLib._IITConvertOperationStatusEvents_OnConvertOperationStatusChangedEventEventHandler m_OnConvertOperationStatusChangedEventDelegate;        // for _IITConvertOperationStatusEvents::OnConvertOperationStatusChangedEvent
        public iTunesLib._IITConvertOperationStatusEvents_OnConvertOperationCompleteEventEventHandler m_OnConvertOperationCompleteEventDelegate;                // for _IITConvertOperationStatusEvents::OnConvertOperationCompleteEvent

        /// <summary>
        /// Internal, so helpers are created only within this assembly, with no cookie and no
        /// handlers.
        /// </summary>
        internal _IITConvertOperationStatusEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnConvertOperationStatusChangedEventDelegate = null;
            m_OnConvertOperationCompleteEventDelegate = null;
        }

        // Methods for _IITConvertOperationStatusEvents::OnConvertOperationStatusChangedEvent

        public void OnConvertOperationStatusChangedEvent(string statusMessage, int bytesDownloaded, int bytesTotal)
        {
            // The message and both byte counts are passed on unchanged; no ratio or percentage is
            // computed here and neither count is checked.
            if (m_OnConvertOperationStatusChangedEventDelegate != null)
            {
                m_OnConvertOperationStatusChangedEventDelegate(statusMessage, bytesDownloaded, bytesTotal);
            }
        }
        // Methods for _IITConvertOperationStatusEvents::OnConvertOperationCompleteEvent

        public void OnConvertOperationCompleteEvent()
        {
            // Parameterless completion callback, forwarded only when its slot is set.
            if (m_OnConvertOperationCompleteEventDelegate != null)
            {
                m_OnConvertOperationCompleteEventDelegate();
            }
        }
    }
}
