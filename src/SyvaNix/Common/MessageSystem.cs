using System;
using System.Collections.Generic;

namespace SyvaNix.Common
{
	/// <summary>
	/// Delivers a message to every listener attached for its type, in the order they were attached.
	/// </summary>
	public static class MessageSystem
	{
		private static readonly Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>>();

		public static void AttachListener<T>(Action<T> listener)
		{
			List<Delegate> list;
			if (!listeners.TryGetValue(typeof(T), out list))
			{
				list = new List<Delegate>();
				listeners[typeof(T)] = list;
			}

			list.Add(listener);
		}

		public static void DetachListener<T>(Action<T> listener)
		{
			List<Delegate> list;
			if (listeners.TryGetValue(typeof(T), out list))
			{
				list.Remove(listener);
			}
		}

		public static void SendValueMessage<T>(T message)
		{
			List<Delegate> list;
			if (!listeners.TryGetValue(typeof(T), out list))
			{
				return;
			}

			// A listener may attach or detach others while the message is delivered.
			foreach (Delegate listener in list.ToArray())
			{
				((Action<T>)listener)(message);
			}
		}
	}
}
