// Part of the backend server stand-in: routes each request. A path holding "/function/" is a
// web-service call: the part from "/function/" up to the last "/" names the module (e.g.
// "/function/user/logon.asmx"), the rest the function. Other GETs are the static downloads
// (StaticContent) or the stand-in's own "/_stub/..." endpoints. Each request is logged on one line.
using System.Text;
using Microsoft.AspNetCore.Http;
using Stubs.Server.Modules;

namespace Stubs.Server
{
    public sealed class Dispatcher
    {
        private readonly ServerState m_State;
        private readonly List<ServiceModule> m_Modules;
        private static readonly object LogLock = new object();

        public Dispatcher(ServerState state)
        {
            m_State = state;
            // Later modules (insurance, merchant) are added to this list.
            m_Modules = new List<ServiceModule>
            {
                new LogonModule(state),
                new MasterModule(state),
                new DealerModule(state),
                new MerchantModule(state),
                new InsuranceModule(state),
            };
        }

        public async Task Handle(HttpContext context)
        {
            string path = context.Request.Path.Value ?? "/";
            int at = path.IndexOf("/function/", StringComparison.OrdinalIgnoreCase);
            if (at >= 0)
            {
                await HandleFunction(context, path.Substring(at));
                return;
            }
            int control = path.IndexOf("/_stub/", StringComparison.OrdinalIgnoreCase);
            if (control >= 0)
            {
                await HandleControl(context, path.Substring(control + "/_stub/".Length));
                return;
            }

            StaticFile? file = null;
            if (HttpMethods.IsGet(context.Request.Method) || HttpMethods.IsHead(context.Request.Method))
            {
                lock (m_State.Sync)
                {
                    file = StaticContent.Find(m_State, path, context.Request.Scheme + "://" + context.Request.Host);
                }
            }
            file ??= new StaticFile { StatusCode = 404, Body = Encoding.UTF8.GetBytes("Not found") };
            Log(context.Request.Method + " " + path + " " + file.StatusCode);
            await Write(context, file.StatusCode, file.ContentType, file.Body);
        }

        private async Task HandleFunction(HttpContext context, string path)
        {
            int slash = path.LastIndexOf('/');
            string modulePath = path.Substring(0, slash);
            string function = path.Substring(slash + 1);
            string name = modulePath.Substring(modulePath.LastIndexOf('/') + 1) + "/" + function;

            Reply reply;
            try
            {
                ServiceModule? module = m_Modules.FirstOrDefault(m => string.Equals(m.Path, modulePath, StringComparison.OrdinalIgnoreCase));
                if (module == null)
                {
                    reply = Reply.Fail("Unknown module " + modulePath);
                }
                else if (!HttpMethods.IsPost(context.Request.Method))
                {
                    reply = Reply.Fail("Use POST");
                }
                else
                {
                    FormData form = context.Request.HasFormContentType
                        ? new FormData(await context.Request.ReadFormAsync())
                        : new FormData();
                    lock (m_State.Sync)
                    {
                        // What is due (a top-up past its processing time) settles before any reply reads it.
                        m_State.SettleTopups();
                        m_State.Origin = context.Request.Scheme + "://" + context.Request.Host;
                        module.TryHandle(function, form, out reply);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                reply = Reply.Fail("Server error: " + ex.Message);
            }

            Log(name + " " + reply.Status + " (" + reply.Description + ")");
            await Write(context, 200, "application/json; charset=utf-8", Envelope.ToBytes(reply));
        }

        /// <summary>
        /// The stand-in's own endpoints, for a person or a test driving the app against a server in
        /// another process: otp?user=ID, signup-otp, 2fa?user=ID, sms?to=NUMBER|ID, approve?user=ID,
        /// expire?user=ID, pay-gateway?user=ID (the gateway pays the dealer's latest unpaid gateway
        /// bank-in; answers its ID). They answer plain text, 404 when there is nothing.
        /// </summary>
        private async Task HandleControl(HttpContext context, string command)
        {
            string user = context.Request.Query["user"].ToString();
            string? answer;
            switch (command.ToLowerInvariant())
            {
                case "otp":
                    answer = m_State.LastOtp(user);
                    break;
                case "signup-otp":
                    answer = m_State.LastSignupOtp();
                    break;
                case "2fa":
                    answer = m_State.TwoFactorCode(user);
                    break;
                case "sms":
                    answer = m_State.LastSms(context.Request.Query["to"].ToString());
                    break;
                case "approve":
                    answer = m_State.ApproveDealer(user) ? "approved" : null;
                    break;
                case "expire":
                    m_State.ExpireSessions(user);
                    answer = "expired";
                    break;
                case "pay-gateway":
                    answer = m_State.PayGatewayBankIn(user);
                    break;
                default:
                    answer = null;
                    break;
            }
            int status = answer == null ? 404 : 200;
            Log("_stub/" + command + " " + status);
            await Write(context, status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(answer ?? "Not found"));
        }

        private static async Task Write(HttpContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength = body.Length;
            if (!HttpMethods.IsHead(context.Request.Method))
            {
                await context.Response.Body.WriteAsync(body);
            }
        }

        private static void Log(string line)
        {
            lock (LogLock)
            {
                Console.Out.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
                Console.Out.Flush();
            }
        }
    }
}
