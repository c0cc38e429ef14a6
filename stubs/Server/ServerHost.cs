// Stand-in for the product's back end and the outside pages the app fetches: starts the server (in-process for tests) on a loopback URL.
using System;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ElroTra.Stubs.Server
{
    public sealed class ServerHost : IDisposable
    {
        // The app's wire: property names as declared (PascalCase), enums as numbers.
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNamingPolicy = null, PropertyNameCaseInsensitive = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public WebApplication App { get; private set; }
        public string Url { get; private set; }
        public Store Store { get; private set; }

        // url such as "http://127.0.0.1:0" (a free port); Url then holds the bound address.
        public static ServerHost Start(string url, string seedPath = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ApplicationName = typeof(ServerHost).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory,
                EnvironmentName = Environments.Production
            });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            builder.Services.ConfigureHttpJsonOptions(o =>
            {
                o.SerializerOptions.PropertyNamingPolicy = null;
                o.SerializerOptions.PropertyNameCaseInsensitive = true;
            });
            var app = builder.Build();
            var store = Store.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            MobileApi.Map(app, store);
            Google.Map(app, store);
            Pages.Map(app, store);
            app.Start();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new ServerHost { App = app, Url = address, Store = store };
        }

        public void Dispose()
        {
            App.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)App).Dispose();
        }
    }
}
