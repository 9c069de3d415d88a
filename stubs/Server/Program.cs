// Part of the backend server stand-in: start-up. Run it with
//   dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--seed path/to/seed.json]
// or start it inside a test with VMSServer.Start("http://127.0.0.1:0"). It listens on 127.0.0.1
// only, over plain HTTP.
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Stubs.Server
{
    public static class VMSServer
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";
        private const int MaxBodyBytes = 64 * 1024 * 1024;

        public static int Main(string[] args)
        {
            WebApplication app;
            try
            {
                app = Build(args);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is IOException || ex is InvalidDataException || ex is System.Text.Json.JsonException)
            {
                Console.Error.WriteLine("VMS server stand-in: " + ex.Message);
                return 2;
            }
            app.Start();
            Console.WriteLine("VMS server stand-in listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
            return 0;
        }

        /// <summary>
        /// Builds the server from command-line style arguments: "--urls URL[;URL]" (default
        /// http://127.0.0.1:5080; port 0 picks a free port) and "--seed PATH" (default: the
        /// compiled-in data/seed.json). Every URL must be http on 127.0.0.1 or localhost.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ContentRootPath = AppContext.BaseDirectory,
            });
            builder.Logging.ClearProviders();

            string urls = builder.Configuration["urls"] ?? "";
            builder.WebHost.UseUrls(LoopbackUrls(urls.Length > 0 ? urls : DefaultUrl));

            // Sign-up posts photos as Base64 form values, larger than the 4 MB default limit.
            builder.WebHost.ConfigureKestrel(options => options.Limits.MaxRequestBodySize = MaxBodyBytes);
            builder.Services.Configure<FormOptions>(options => options.ValueLengthLimit = MaxBodyBytes);

            ServerState state = Seed.Load(builder.Configuration["seed"]);
            builder.Services.AddSingleton(state);

            WebApplication app = builder.Build();
            Dispatcher dispatcher = new Dispatcher(state);
            app.Run(dispatcher.Handle);
            return app;
        }

        /// <summary>
        /// Starts a server in this process and returns once it listens. Dispose the result to stop it.
        /// </summary>
        public static VMSServerHost Start(string url = "http://127.0.0.1:0", string? seedPath = null)
        {
            List<string> args = new List<string> { "--urls", url };
            if (!string.IsNullOrEmpty(seedPath))
            {
                args.Add("--seed");
                args.Add(seedPath);
            }
            WebApplication app = Build(args.ToArray());
            app.StartAsync().GetAwaiter().GetResult();
            return new VMSServerHost(app);
        }

        private static string[] LoopbackUrls(string urls)
        {
            List<string> result = new List<string>();
            foreach (string part in urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                if (!Uri.TryCreate(part, UriKind.Absolute, out Uri? uri) || uri.Scheme != Uri.UriSchemeHttp)
                {
                    throw new ArgumentException("Only http://127.0.0.1:PORT is served, not " + part);
                }
                bool loopback = uri.Host == "localhost" || (IPAddress.TryParse(uri.Host, out IPAddress? ip) && ip.Equals(IPAddress.Loopback));
                if (!loopback)
                {
                    throw new ArgumentException("The server binds only to 127.0.0.1, not " + uri.Host);
                }
                result.Add("http://127.0.0.1:" + uri.Port);
            }
            if (result.Count == 0)
            {
                result.Add(DefaultUrl);
            }
            return result.ToArray();
        }
    }

    /// <summary>
    /// A server started in-process by VMSServer.Start. Url is the bound address (e.g.
    /// "http://127.0.0.1:41234"); State holds the data and the test hooks.
    /// </summary>
    public sealed class VMSServerHost : IDisposable
    {
        private readonly WebApplication m_App;
        private bool m_Stopped;

        internal VMSServerHost(WebApplication app)
        {
            m_App = app;
            State = app.Services.GetRequiredService<ServerState>();
            Url = app.Urls.First();
        }

        public string Url { get; }

        public ServerState State { get; }

        public void Stop()
        {
            if (m_Stopped)
            {
                return;
            }
            m_Stopped = true;
            Task.Run(() => m_App.StopAsync()).GetAwaiter().GetResult();
            ((IDisposable)m_App).Dispose();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
