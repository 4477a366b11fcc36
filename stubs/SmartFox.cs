// Stand-in for the SmartFox client API (Sfs2X), without a socket. The game's server is not here:
// whoever plays it queues events on the connection (QueueEvent) and reads what the client sent.
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Requests;

namespace Sfs2X
{
	public class SmartFox
	{
		Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		Queue<BaseEvent> queued = new Queue<BaseEvent>();

		/// <summary>
		/// Every request given to Send, in order.
		/// </summary>
		public List<IRequest> sent = new List<IRequest>();

		public bool IsConnected { get; private set; }

		public bool IsLagMonitorRunning { get; private set; }

		public void Connect(string host, int port)
		{
			IsConnected = true;
		}

		/// <summary>
		/// Ends the connection; when it was connected, CONNECTION_LOST is queued.
		/// </summary>
		public void Disconnect()
		{
			if (IsConnected)
			{
				IsConnected = false;
				IsLagMonitorRunning = false;
				QueueEvent(new SFSEvent(SFSEvent.CONNECTION_LOST, new Dictionary<string, object>()));
			}
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			if (!listeners.ContainsKey(eventType))
			{
				listeners[eventType] = new List<EventListenerDelegate>();
			}
			listeners[eventType].Add(listener);
		}

		public void EnableLagMonitor(bool enabled)
		{
			IsLagMonitorRunning = enabled && IsConnected;
		}

		public void Send(IRequest request)
		{
			sent.Add(request);
		}

		public void QueueEvent(BaseEvent evt)
		{
			queued.Enqueue(evt);
		}

		/// <summary>
		/// Hands every queued event to its listeners, on the caller's thread.
		/// </summary>
		public void ProcessEvents()
		{
			while (queued.Count > 0)
			{
				BaseEvent evt = queued.Dequeue();
				List<EventListenerDelegate> list;
				if (listeners.TryGetValue(evt.Type, out list))
				{
					foreach (EventListenerDelegate listener in list.ToArray())
					{
						listener(evt);
					}
				}
			}
		}
	}
}

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		public string Type { get; private set; }

		public IDictionary<string, object> Params { get; private set; }

		public BaseEvent(string type, IDictionary<string, object> args)
		{
			Type = type;
			Params = args;
		}
	}

	public class SFSEvent : BaseEvent
	{
		public const string EXTENSION_RESPONSE = "extensionResponse";
		public const string USER_EXIT_ROOM = "userExitRoom";
		public const string CONNECTION_LOST = "connectionLost";
		public const string PING_PONG = "pingPong";

		public SFSEvent(string type, IDictionary<string, object> args) : base(type, args)
		{
		}
	}
}

namespace Sfs2X.Entities
{
	public class User
	{
		public int Id { get; private set; }

		public string Name { get; private set; }

		public User(int id, string name)
		{
			Id = id;
			Name = name;
		}
	}
}

namespace Sfs2X.Entities.Data
{
	public interface ISFSObject
	{
		int GetInt(string key);
		float GetFloat(string key);
		string GetUtfString(string key);
		bool GetBool(string key);
		void PutInt(string key, int val);
		void PutFloat(string key, float val);
		void PutUtfString(string key, string val);
		void PutBool(string key, bool val);
	}

	/// <summary>
	/// Typed values by key; a key that was not put, or was put with another type, reads as the
	/// type's default.
	/// </summary>
	public class SFSObject : ISFSObject
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		public static SFSObject NewInstance()
		{
			return new SFSObject();
		}

		T Get<T>(string key)
		{
			object value;
			return data.TryGetValue(key, out value) && value is T ? (T)value : default(T);
		}

		public int GetInt(string key) { return Get<int>(key); }
		public float GetFloat(string key) { return Get<float>(key); }
		public string GetUtfString(string key) { return Get<string>(key); }
		public bool GetBool(string key) { return Get<bool>(key); }
		public void PutInt(string key, int val) { data[key] = val; }
		public void PutFloat(string key, float val) { data[key] = val; }
		public void PutUtfString(string key, string val) { data[key] = val; }
		public void PutBool(string key, bool val) { data[key] = val; }
	}
}

namespace Sfs2X.Requests
{
	using Sfs2X.Entities.Data;

	public interface IRequest
	{
	}

	public class ExtensionRequest : IRequest
	{
		public string Command { get; private set; }

		public ISFSObject Parameters { get; private set; }

		public ExtensionRequest(string extCmd, ISFSObject parameters)
		{
			Command = extCmd;
			Parameters = parameters;
		}
	}
}
