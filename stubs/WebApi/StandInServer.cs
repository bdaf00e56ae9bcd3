// Stand-in for the BelvaRo web API server: the start, for `dotnet run` and for tests in-process.
using System.Reflection;

namespace BelvaRo.WebApi
{
    public static class StandInServer
    {
        /// <summary>Every request's log line, for tests that look at what the app sent.</summary>
        public static List<string> Log { get; } = new();

        /// <summary>
        /// `dotnet run --project stubs/WebApi -- --urls http://127.0.0.1:5080`. Reads data.json in
        /// the project folder, so edits there take effect while it runs.
        /// </summary>
        public static void Main(string[] args)
        {
            Build(args, ProjectDataFile()).Run();
        }

        /// <summary>
        /// Builds and starts the server on url (e.g. http://127.0.0.1:0 for a free port; app.Urls
        /// then holds the bound address). dataFile defaults to the data.json next to this assembly.
        /// Stop it with StopAsync/DisposeAsync.
        /// </summary>
        public static WebApplication Start(string url, string dataFile = null)
        {
            var app = Build(new[] { "--urls", url }, dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
            app.Start();
            return app;
        }

        static WebApplication Build(string[] args, string dataFile)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            }
            var app = builder.Build();
            var api = new StandInApi(dataFile);
            app.MapPost("/{**path}", api.Handle);
            return app;
        }

        static string ProjectDataFile()
        {
            string folder = typeof(StandInServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .FirstOrDefault(a => a.Key == "ProjectFolder")?.Value;
            string file = folder == null ? null : Path.Combine(folder, "data.json");
            return file != null && File.Exists(file) ? file : Path.Combine(AppContext.BaseDirectory, "data.json");
        }
    }
}
