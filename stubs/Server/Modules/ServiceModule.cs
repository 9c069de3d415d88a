// Part of the backend server stand-in: the base of one ".asmx" module. A module answers the
// functions posted to SETTING_WS_HOST + Path + "/" + Function. Add a module by deriving from this
// class, filling Functions in the constructor, and listing it in Dispatcher.
using System.Text.Json.Nodes;

namespace Stubs.Server.Modules
{
    public abstract class ServiceModule
    {
        protected ServiceModule(ServerState state)
        {
            State = state;
        }

        protected ServerState State { get; }

        /// <summary>The module path as the app's base class builds it, e.g. "/function/user/logon.asmx".</summary>
        public abstract string Path { get; }

        /// <summary>Function name to handler; each handler runs while the state lock is held.</summary>
        protected Dictionary<string, Func<FormData, Reply>> Functions { get; } = new Dictionary<string, Func<FormData, Reply>>(StringComparer.OrdinalIgnoreCase);

        public bool TryHandle(string function, FormData form, out Reply reply)
        {
            if (!Functions.TryGetValue(function, out Func<FormData, Reply>? handler))
            {
                reply = Reply.Fail("Unknown function " + function);
                return false;
            }
            reply = handler(form);
            return true;
        }

        protected static string Time(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        protected static JsonObject Message(string message)
        {
            return new JsonObject { ["Message"] = message };
        }
    }
}
