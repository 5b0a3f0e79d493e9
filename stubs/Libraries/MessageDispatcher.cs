// Stand-in for ootii's message dispatcher (com.ootii.Messages): listeners by message type, and
// messages sent to them at once. Every caller sends with no delay.
using System.Collections.Generic;

namespace com.ootii.Messages
{
    public delegate void MessageHandler(IMessage rMessage);

    public interface IMessage
    {
        string Type { get; }

        object Sender { get; }

        object Data { get; }
    }

    public static class MessageDispatcher
    {
        private static readonly Dictionary<string, List<MessageHandler>> listeners = new Dictionary<string, List<MessageHandler>>();

        public static void AddListener(string rMessageType, MessageHandler rHandler)
        {
            if (!listeners.TryGetValue(rMessageType, out List<MessageHandler> handlers))
            {
                listeners[rMessageType] = handlers = new List<MessageHandler>();
            }
            handlers.Add(rHandler);
        }

        public static void RemoveListener(string rMessageType, MessageHandler rHandler)
        {
            if (listeners.TryGetValue(rMessageType, out List<MessageHandler> handlers))
            {
                handlers.Remove(rHandler);
            }
        }

        public static void SendMessage(string rType, float rDelay)
        {
            SendMessage(null, rType, null, rDelay);
        }

        /// <summary>
        /// A handler removed while the message is being dispatched is not called after that.
        /// </summary>
        public static void SendMessage(object rSender, string rType, object rData, float rDelay)
        {
            if (!listeners.TryGetValue(rType, out List<MessageHandler> handlers))
            {
                return;
            }
            var message = new Message { Type = rType, Sender = rSender, Data = rData };
            foreach (MessageHandler handler in handlers.ToArray())
            {
                if (handlers.Contains(handler))
                {
                    handler(message);
                }
            }
        }

        private class Message : IMessage
        {
            public string Type { get; set; }

            public object Sender { get; set; }

            public object Data { get; set; }
        }
    }
}
