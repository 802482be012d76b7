// Stand-in for the iTunes player, a COM server this machine lacks, and for the runtime's COM event
// binding. It keeps the sinks advised on one connection point per source interface, fires events
// to them, and creates an event interface's provider as the runtime does.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace iTunes
{
    public class Player : IConnectionPointContainer
    {
        private readonly Dictionary<Guid, ConnectionPoint> points = new Dictionary<Guid, ConnectionPoint>();
        private readonly List<object> handedOut = new List<object>();

        /// <summary>A player with one connection point for each source interface given.</summary>
        public Player(params Type[] sourceInterfaces)
        {
            foreach (Type source in sourceInterfaces)
            {
                points[source.GUID] = new ConnectionPoint(this, source.GUID);
            }
        }

        /// <summary>
        /// The runtime's part: creates the provider that the event interface's ComEventInterface
        /// attribute names, with this player as its container, and hands back the event interface.
        /// </summary>
        public T EventInterface<T>()
        {
            ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(ComEventInterfaceAttribute));
            return (T)Activator.CreateInstance(attribute.EventProvider, new object[] { this });
        }

        /// <summary>Calls fire on every sink advised for source interface T, as the player does when the event happens.</summary>
        public void Fire<T>(Action<T> fire)
        {
            foreach (object sink in new List<object>(points[typeof(T).GUID].Sinks.Values))
            {
                fire((T)sink);
            }
        }

        /// <summary>How many sinks are advised for the source interface.</summary>
        public int SinkCount(Type sourceInterface)
        {
            return points[sourceInterface.GUID].Sinks.Count;
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ConnectionPoint point;
            if (!points.TryGetValue(riid, out point))
            {
                throw new COMException("No connection point for " + riid, ConnectionPoint.CONNECT_E_NOCONNECTION);
            }
            // Handed out as a real COM object, as from the player, so that the caller can release it.
            IntPtr unknown = Marshal.GetIUnknownForObject(point);
            try
            {
                ppCP = (IConnectionPoint)Marshal.GetTypedObjectForIUnknown(unknown, typeof(ComConnectionPoint));
                // Mono aborts when a provider's finalizer calls an RCW that it has cleaned up
                // before, so the player keeps every one it handed out.
                handedOut.Add(ppCP);
            }
            finally
            {
                Marshal.Release(unknown);
            }
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }

        [ComImport]
        [Guid("B56EF527-F0B8-49C7-9A6C-9BE4BE00EF46")]
        private class ComConnectionPoint
        {
        }

        private class ConnectionPoint : IConnectionPoint
        {
            public const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);
            public readonly Dictionary<int, object> Sinks = new Dictionary<int, object>();
            private readonly Player player;
            private readonly Guid iid;
            private int lastCookie;

            public ConnectionPoint(Player player, Guid iid)
            {
                this.player = player;
                this.iid = iid;
            }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                pdwCookie = ++lastCookie;
                Sinks.Add(pdwCookie, pUnkSink);
            }

            public void Unadvise(int dwCookie)
            {
                if (!Sinks.Remove(dwCookie))
                {
                    throw new COMException("No sink with cookie " + dwCookie, CONNECT_E_NOCONNECTION);
                }
            }

            public void GetConnectionInterface(out Guid pIID)
            {
                pIID = iid;
            }

            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
            {
                ppCPC = player;
            }

            public void EnumConnections(out IEnumConnections ppEnum)
            {
                throw new NotImplementedException();
            }
        }
    }
}
