// Stands for the servers the app talks to, in one ASP.NET Core program on 127.0.0.1: the backend REST API, the
// sign-in service, the Azure SignalR serverless service and the self-checkout lanes (commands on standard input
// or POST /lanes/command from this machine). Start: dotnet run --project stubs/Backend
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.IdentityModel.Tokens;

namespace Backend
{
    public static class Program
    {
        public const string BackendPolicy = "Backend";
        public const string SignalRPolicy = "SignalR";

        public static async Task Main(string[] args)
        {
            var app = BuildApp(args);
            await app.StartAsync();
            Console.WriteLine($"Backend stand-in on {string.Join(", ", app.Urls)}. {Lanes.Usage}");
            var lanes = app.Services.GetRequiredService<Lanes>();
            _ = Task.Run(async () =>
            {
                string line;
                while ((line = await Console.In.ReadLineAsync()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    try { Console.WriteLine(await lanes.Execute(line)); }
                    catch (ArgumentException e) { Console.WriteLine("error: " + e.Message); }
                }
            });
            await app.WaitForShutdownAsync();
        }

        /// <summary>Builds the program without starting it; tests pass --urls http://127.0.0.1:0 and read app.Urls after start.</summary>
        public static WebApplication BuildApp(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var data = BackendData.Load(Path.Combine(builder.Environment.ContentRootPath, builder.Configuration["Backend:DataFile"] ?? "backend-data.json"));
            var tokens = new Tokens(builder.Configuration);
            builder.Services.AddSingleton(data).AddSingleton(tokens).AddSingleton<SignIn>().AddSingleton<BackendApi>()
                .AddSingleton<CachedControls>().AddSingleton<Relay>().AddSingleton<Lanes>();
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Converters.Add(new JsonStringEnumConverter()));
            builder.Services.AddSignalR();
            builder.Services.AddAuthentication()
                .AddJwtBearer(BackendPolicy, o =>
                {
                    o.MapInboundClaims = false;
                    o.TokenValidationParameters = new TokenValidationParameters
                    {
                        IssuerSigningKey = tokens.SigningKey, ValidateIssuer = false, ValidAudience = Tokens.ApiAudience, ClockSkew = TimeSpan.Zero
                    };
                    o.Events = new JwtBearerEvents
                    {
                        OnTokenValidated = c =>
                        {
                            if (tokens.IsEnded(c.Principal.FindFirst("sid")?.Value)) c.Fail("the sign-in session has ended");
                            return Task.CompletedTask;
                        }
                    };
                })
                .AddJwtBearer(SignalRPolicy, o =>
                {
                    o.MapInboundClaims = false;
                    o.TokenValidationParameters = new TokenValidationParameters
                    {
                        IssuerSigningKey = tokens.SignalRKey, ValidateIssuer = false, ValidateAudience = false, ClockSkew = TimeSpan.Zero
                    };
                    o.Events = new JwtBearerEvents
                    {
                        // The SignalR client sends the token in the query string where it cannot set headers (WebSockets, SSE).
                        OnMessageReceived = c =>
                        {
                            if (c.Request.Path.StartsWithSegments("/client") && c.Request.Query.ContainsKey("access_token"))
                                c.Token = c.Request.Query["access_token"];
                            return Task.CompletedTask;
                        },
                        OnTokenValidated = c =>
                        {
                            var expected = Relay.ExpectedAudience(c.Request);
                            if (!c.Principal.FindAll("aud").Any(a => string.Equals(a.Value, expected, StringComparison.OrdinalIgnoreCase)))
                                c.Fail($"the token is not for {expected}");
                            return Task.CompletedTask;
                        }
                    };
                });
            builder.Services.AddAuthorization(o =>
            {
                o.AddPolicy(BackendPolicy, p => p.AddAuthenticationSchemes(BackendPolicy).RequireAuthenticatedUser());
                o.AddPolicy(SignalRPolicy, p => p.AddAuthenticationSchemes(SignalRPolicy).RequireAuthenticatedUser());
            });

            var app = builder.Build();
            app.UseAuthentication();
            app.UseAuthorization();
            app.Services.GetRequiredService<SignIn>().Map(app);
            app.Services.GetRequiredService<BackendApi>().Map(app);
            app.Services.GetRequiredService<Relay>().Map(app);
            app.MapPost("/lanes/command", async (HttpContext c, Lanes lanes) =>
            {
                if (c.Connection.RemoteIpAddress == null || !IPAddress.IsLoopback(c.Connection.RemoteIpAddress))
                    return Results.StatusCode(403);
                try { return Results.Text(await lanes.Execute(await new StreamReader(c.Request.Body).ReadToEndAsync())); }
                catch (ArgumentException e) { return Results.Text(e.Message, statusCode: 400); }
            });
            return app;
        }
    }
}
