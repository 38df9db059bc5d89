// Stand-in for the SmartFoxServer 2X client API's client object (Sfs2X.SmartFox). It connects, logs in and sends
// extension requests, and queues what the server sends until ProcessEvents hands it to the listeners on the caller's
// thread, as the real client does. There is no wire protocol: it speaks to the game server stand-in in this process
// (GameServer.GameZone, found under the address and TCP port the balancer hands out), and data objects pass through as
// they are. An address where no zone stands refuses the connection.
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;

namespace Sfs2X
{
    public class SmartFox
    {
        private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
        private readonly Queue<BaseEvent> events = new Queue<BaseEvent>();
        private GameServer.GameZone zone;

        public bool IsConnected => zone != null;

        public User MySelf { get; private set; }

        public Room LastJoinedRoom { get; private set; }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            listeners.TryGetValue(eventType, out EventListenerDelegate existing);
            listeners[eventType] = existing + listener;
        }

        public void RemoveAllEventListeners() => listeners.Clear();

        public void Connect(string host, int port)
        {
            zone = GameServer.GameZone.At(host, port);
            var result = new Dictionary<string, object> { ["success"] = zone != null };
            if (zone == null) result["errorMessage"] = "Connection refused: " + host + ":" + port;
            else zone.Open(this);
            Enqueue(new SFSEvent(SFSEvent.CONNECTION, result));
        }

        public void Disconnect()
        {
            if (zone == null) return;
            zone.Close(this);
            zone = null;
            MySelf = null;
            LastJoinedRoom = null;
            Enqueue(new SFSEvent(SFSEvent.CONNECTION_LOST, new Dictionary<string, object> { ["reason"] = "manual" }));
        }

        public void Send(IRequest request) => zone?.Receive(this, request);

        // Lets the server catch up with the clock, then runs the listeners of the events that arrived, in order.
        public void ProcessEvents()
        {
            zone?.Update();
            while (true)
            {
                BaseEvent e;
                lock (events)
                {
                    if (events.Count == 0) return;
                    e = events.Dequeue();
                }
                if (e.Type == SFSEvent.LOGIN) MySelf = (User)e.Params["user"];
                if (e.Type == SFSEvent.ROOM_JOIN) LastJoinedRoom = (Room)e.Params["room"];
                if (listeners.TryGetValue(e.Type, out EventListenerDelegate listener)) listener(e);
            }
        }

        // The server's side: an event for this client.
        internal void Enqueue(BaseEvent e)
        {
            lock (events) events.Enqueue(e);
        }
    }
}
