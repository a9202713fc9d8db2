using System.Collections.Generic;

namespace EvriDor.Tools
{
    public static class Tools
    {
        /// <summary>The game's id at the rank server.</summary>
        public static string mode_id = "evridor";
    }

    public interface IMsgReceiver
    {
    }

    public interface IMsgSender
    {
    }

    public delegate void LogicMsgHandler(params object[] args);

    /// <summary>
    /// Logic messages by name: every handler registered under a name gets what is sent under it.
    /// A receiver that has been destroyed is dropped.
    /// </summary>
    public static class MsgDispatcher
    {
        private static readonly Dictionary<string, List<KeyValuePair<IMsgReceiver, LogicMsgHandler>>> handlers =
            new Dictionary<string, List<KeyValuePair<IMsgReceiver, LogicMsgHandler>>>();

        public static void RegisterLogicMsg(IMsgReceiver receiver, string msgName, LogicMsgHandler handler)
        {
            if (!handlers.ContainsKey(msgName))
            {
                handlers[msgName] = new List<KeyValuePair<IMsgReceiver, LogicMsgHandler>>();
            }
            handlers[msgName].Add(new KeyValuePair<IMsgReceiver, LogicMsgHandler>(receiver, handler));
        }

        public static void SendLogicMsg(IMsgSender sender, string msgName, params object[] args)
        {
            List<KeyValuePair<IMsgReceiver, LogicMsgHandler>> list;
            if (!handlers.TryGetValue(msgName, out list))
            {
                return;
            }
            list.RemoveAll(pair => pair.Key is UnityEngine.Object && (UnityEngine.Object)pair.Key == null);
            foreach (KeyValuePair<IMsgReceiver, LogicMsgHandler> pair in list.ToArray())
            {
                pair.Value(args);
            }
        }
    }
}
