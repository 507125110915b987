/*
 * Hosts a throwaway ASP.NET Core app for client tests. Start builds it, adds a recording
 * middleware ahead of the test's routes, starts it and reads back the address it got. Tests then
 * read Requests and make clients through Client, which point at BaseAddress; BaseAddress is null
 * until Start has returned.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace SelfServiceMonitor.Tests.BackendClient
{
    /// <summary>
    /// Kestrel on 127.0.0.1 (a free port) for the client tests: records every request it gets and
    /// answers through the routes the test maps.
    /// </summary>
    internal sealed class LocalHttpServer : IAsyncDisposable
    {
        public record Request(string Method, string PathAndQuery, string Authorization, string Body);

        private readonly WebApplication _app;
        public ConcurrentQueue<Request> Requests { get; } = new();
        public Uri BaseAddress { get; private set; }

        private LocalHttpServer(WebApplication app) => _app = app;

        public static async Task<LocalHttpServer> Start(Action<WebApplication> routes, Action<IServiceCollection> services = null)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            // Port 0 lets the system pick a free port, so servers from several tests never clash;
            // Urls gives the real port after StartAsync.
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            services?.Invoke(builder.Services);
            var server = new LocalHttpServer(builder.Build());
            server._app.Use(async (ctx, next) =>
            {
                // Buffering lets the body be read here and rewound to 0, so the route can read it
                // again.
                ctx.Request.EnableBuffering();
                var body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                ctx.Request.Body.Position = 0;
                server.Requests.Enqueue(new Request(ctx.Request.Method, ctx.Request.Path + ctx.Request.QueryString, ctx.Request.Headers.Authorization, body));
                await next();
            });
            routes(server._app);
            await server._app.StartAsync();
            // The trailing slash makes relative request paths append to the address instead of
            // replacing its last segment.
            server.BaseAddress = new Uri(server._app.Urls.First() + "/");
            return server;
        }

        /// <summary>Answers "VERB /path" with the given status and JSON body, anything else with 404.</summary>
        public static Task<LocalHttpServer> Start(params (string Route, int Status, string Body)[] answers) => Start(app => app.Run(async ctx =>
        {
            // Only the method and path are matched, not the query string. When nothing matches,
            // the default tuple has a null Route, so the answer is 404 with an empty body.
            var answer = answers.FirstOrDefault(a => a.Route == $"{ctx.Request.Method} {ctx.Request.Path}");
            ctx.Response.StatusCode = answer.Route == null ? 404 : answer.Status;
            ctx.Response.ContentType = "application/json";
            await ctx.Response.WriteAsync(answer.Body ?? string.Empty);
        }));

        /// <summary>
        /// Each call makes a new HttpClient, and every request it sends carries the given bearer
        /// token.
        /// </summary>
        public HttpClient Client(string bearer) => new()
        {
            BaseAddress = BaseAddress,
            DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("Bearer", bearer) }
        };

        public async ValueTask DisposeAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }
    }
}
