/*
 * Maps ushort message types to NetworkMessageDelegate handlers. RegisterHandler ignores null
 * handlers and replaces an existing entry for the same type. UnregisterHandler removes an entry,
 * GetHandler returns the entry or null, and AddHandlers copies in another set's entries.
 */
using System.Collections.Generic;

namespace Gravity
{
	public class NetworkMessageHandlers
	{
        private Dictionary<ushort, NetworkMessageDelegate> handlers = new Dictionary<ushort, NetworkMessageDelegate>();

		public NetworkMessageHandlers()
		{
        }

        readonly static ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public void RegisterHandler(ushort msgType, NetworkMessageDelegate handler)
		{
			if (handler == null)
			{
				logger.Error("Handler is null");
				return;
			}

			if (handlers.ContainsKey(msgType))
			{
				logger.Warn("Replace replace {0}", msgType);
				handlers.Remove(msgType);
			}

			// handler.Method.Name is read after the null check, which prevents a
			// NullReferenceException here.
			logger.Trace("RegisterHandler msgType: {0} handler {1}", msgType, handler.Method.Name);
			handlers.Add(msgType, handler);
		}

		public void UnregisterHandler(ushort msgType)
		{
			if (!handlers.ContainsKey(msgType))
			{
				logger.Warn("Unregistered msgType " + msgType);
				return;
			}

			logger.Trace("UnregisterHandler msgType: {0}", msgType);
			handlers.Remove(msgType);
		}
        
		public void AddHandlers(NetworkMessageHandlers newHandlers)
		{
			foreach (var item in newHandlers.handlers)
			{
				// Uses Add, so a type already present here throws an ArgumentException instead of
				// being replaced as in RegisterHandler.
				handlers.Add(item.Key, item.Value);
			}
		}

		public NetworkMessageDelegate GetHandler(ushort msgType)
		{
			if (handlers.ContainsKey(msgType))
			{
				return handlers[msgType];
			}

			return null;
		}
	}
}
