// Stand-in for the plugins' event dispatching (UnionAssets.FLE): named events with plain or CEvent handlers.
using System;
using System.Collections.Generic;

namespace UnionAssets.FLE
{
	public delegate void EventHandlerFunction();
	public delegate void DataEventHandlerFunction(CEvent e);

	public class CEvent
	{
		public object data;
	}

	public class EventDispatcher
	{
		// Each event's handlers in the order they were added: EventHandlerFunction or DataEventHandlerFunction.
		readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

		public void addEventListener(string eventName, EventHandlerFunction handler)
		{
			Add(eventName, handler);
		}

		public void addEventListener(string eventName, DataEventHandlerFunction handler)
		{
			Add(eventName, handler);
		}

		public void removeEventListener(string eventName, EventHandlerFunction handler)
		{
			Remove(eventName, handler);
		}

		public void removeEventListener(string eventName, DataEventHandlerFunction handler)
		{
			Remove(eventName, handler);
		}

		// Calls the handlers present when the event starts; one may remove itself (or others) meanwhile.
		public void dispatch(string eventName, object data = null)
		{
			List<Delegate> handlers;
			if (!listeners.TryGetValue(eventName, out handlers))
				return;
			CEvent e = new CEvent { data = data };
			foreach (Delegate handler in handlers.ToArray())
			{
				if (handler is DataEventHandlerFunction)
					((DataEventHandlerFunction)handler)(e);
				else
					((EventHandlerFunction)handler)();
			}
		}

		void Add(string eventName, Delegate handler)
		{
			if (handler == null)
				return;
			List<Delegate> handlers;
			if (!listeners.TryGetValue(eventName, out handlers))
				listeners[eventName] = handlers = new List<Delegate>();
			handlers.Add(handler);
		}

		void Remove(string eventName, Delegate handler)
		{
			List<Delegate> handlers;
			if (listeners.TryGetValue(eventName, out handlers))
				handlers.Remove(handler);
		}
	}
}
