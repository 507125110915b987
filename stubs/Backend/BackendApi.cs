// Stands for the app's backend REST API: LoginApi authority URLs, UserProfiles, StoreApi, Configuration,
// CachedControls, SalesHistory and NotificationHubAccess. Answers are computed from the data file, from the
// signed-in caller and from the surveillance messages that passed through the SignalR stand-in.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ChainWeb.Shell.Contracts.Users;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using SelfServiceMonitorBackend.Contracts;
using SelfServiceMonitorBackend.Contracts.ConfigurationApi;
using SelfServiceMonitorBackend.Contracts.NotificationHubAccessApi;
using SelfServiceMonitorBackend.Contracts.SalesHistoryApi;
using SelfServiceMonitorBackend.Contracts.StoreApi;
using SurveillanceService.Contract.Surveillance;

namespace Backend
{
    public class BackendApi
    {
        private readonly BackendData _data;
        private readonly CachedControls _controls;
        private readonly string _notificationHubKey;
        /// <summary>Push installations: installation id to the templates it registered per surveillance type.</summary>
        private readonly ConcurrentDictionary<string, Dictionary<string, NotificationTemplateDetails>> _installations = new();

        public BackendApi(BackendData data, CachedControls controls, IConfiguration configuration)
        {
            _data = data;
            _controls = controls;
            _notificationHubKey = configuration["Backend:NotificationHubListenKey"] ?? Guid.NewGuid().ToString("N");
        }

        public void Map(IEndpointRouteBuilder app)
        {
            app.MapGet("/api/LoginApi/authorityUrl", (HttpRequest r) => Results.Json(SignIn.BaseUrl(r)));
            app.MapGet("/api/LoginApi/authorityUrl/{tenantId}", (string tenantId, HttpRequest r) =>
                _data.Tenant(tenantId) is { } t ? Results.Json($"{SignIn.BaseUrl(r)}/tenants/{t.Id}") : Results.NotFound());

            var api = app.MapGroup("/api").RequireAuthorization(Program.BackendPolicy);
            api.MapGet("/UserProfiles", (HttpContext c) => Caller(c) is { } p ? Results.Json(Profile(p)) : Results.Unauthorized());
            api.MapGet("/StoreApi", (HttpContext c) => Caller(c) is { } p
                ? Results.Json(_data.Stores.Where(s => SameTenant(s, p)).Select(s => new StoreInfo
                {
                    StoreNo = s.StoreNo, ExternalNumber = s.ExternalNumber, Name = s.Name, ExternalName = s.ExternalName ?? s.Name, IsActive = s.IsActive, IsWebShop = false
                }))
                : Results.Unauthorized());
            api.MapGet("/Configuration/GetConfiguration/{storeNumber:int}", (int storeNumber, HttpContext c) => ForStore(c, storeNumber, store => Results.Json(new Configuration
            {
                IsSaleHistoryEnabled = store.SaleHistoryEnabled,
                PosUnitsLayout = _data.LanesOf(storeNumber).ToDictionary(l => l.Pos, l => new PosUnitPlacement { Group = l.Group, Row = l.Row, Column = l.Column })
            })));
            api.MapGet("/CachedControls/GetControls/{storeNumber:int}", (int storeNumber, HttpContext c) =>
                ForStore(c, storeNumber, _ => Results.Json(_controls.ForStore(storeNumber))));
            api.MapGet("/CachedControls/GetRegisters/{storeNumber:int}", (int storeNumber, HttpContext c) => ForStore(c, storeNumber, _ =>
                Results.Json(_data.LanesOf(storeNumber).Select(l => new CacheEntryForCashRegister { PosNumber = l.Pos, PosName = l.Name, PosGroup = l.Group }))));
            api.MapGet("/SalesHistory/GetSalesHistoryForCacheRegister/{storeNumber:int}/{posNumber:int}", (int storeNumber, int posNumber, HttpContext c) =>
                ForStore(c, storeNumber, _ => _data.Lane(storeNumber, posNumber) is { } lane ? History(lane) : Results.NotFound()));

            api.MapGet("/NotificationHubAccess/connectionString", (HttpRequest r) => Results.Json(
                $"Endpoint=sb://{r.Host}/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey={_notificationHubKey}"));
            api.MapPost("/NotificationHubAccess/register/{installationId}", (string installationId, Dictionary<string, NotificationTemplateDetails> templates) =>
            {
                if (templates == null || templates.Keys.Any(k => !Enum.TryParse<SurveillanceType>(k, out _)))
                    return Results.BadRequest("templates must be keyed by surveillance type");
                _installations[installationId] = templates;
                return Results.Ok();
            });
            api.MapDelete("/NotificationHubAccess/unregister/{installationId}", (string installationId) =>
            {
                _installations.TryRemove(installationId, out _);
                return Results.Ok();
            });
        }

        private Person Caller(HttpContext c) => _data.BySubject(c.User.FindFirst("sub")?.Value);

        private static bool SameTenant(StoreData s, Person p) => string.Equals(s.Tenant, p.Tenant, StringComparison.OrdinalIgnoreCase);

        /// <summary>Runs the answer for a store of the caller's tenant that the caller may see: 404 for another tenant's or an unknown store, 403 without access.</summary>
        private IResult ForStore(HttpContext c, int storeNumber, Func<StoreData, IResult> answer)
        {
            var person = Caller(c);
            if (person == null)
                return Results.Unauthorized();
            var store = _data.Store(storeNumber);
            if (store == null || !SameTenant(store, person))
                return Results.NotFound();
            return person.Stores.Count == 0 || person.Stores.Contains(storeNumber) ? answer(store) : Results.StatusCode(403);
        }

        private static UserProfile Profile(Person p) => new()
        {
            Username = p.Username,
            Region = p.Region,
            Language = p.Language,
            GivenName = p.GivenName,
            FamilyName = p.FamilyName,
            UserPermissions = new UserPermissions
            {
                StoreAccess = Access(p.Stores),
                Permissions = p.Permissions.ToList(),
                ScopedPermissions = p.ScopedPermissions.Select(s => new ScopedPermission { Permission = s.Permission, StoreAccess = Access(s.Stores) }).ToList()
            }
        };

        private static StoreAccess Access(List<int> stores) => new()
        {
            Level = stores.Count == 0 ? StoreAccessLevel.AllStores : StoreAccessLevel.SelectedStores,
            Stores = stores.Select(n => new Store { StoreNo = n }).ToList(),
            Profiles = new List<Profile>(),
            Teams = new List<Team>()
        };

        /// <summary>The lane's two latest finished sales; an empty body when it has none.</summary>
        private static IResult History(Lane lane)
        {
            List<SaleData> sales;
            lock (lane)
                sales = lane.Sales.ToList();
            if (sales.Count == 0)
                return Results.Ok();
            return Results.Json(new SaleHistory
            {
                PosUnitNumber = lane.Pos,
                PreviousReceipt = Receipt(lane, sales[^1]),
                OneBeforePreviousReceipt = sales.Count > 1 ? Receipt(lane, sales[^2]) : null
            });
        }

        private static PosReceipt Receipt(Lane lane, SaleData sale) => new(Lanes.CartId(lane, sale.SequenceNumber))
        {
            SequenceNumber = sale.SequenceNumber,
            MemberNumber = sale.MemberNumber,
            TotalAmount = sale.Total,
            BoardingPassAndFlightInfo = sale.Flight == null ? null : new BoardingPassAndFlightInfo
            {
                FlightId = sale.Flight.FlightId, Destination = sale.Flight.Destination, Origin = sale.Flight.Origin, FiCode = sale.Flight.FiCode, BoardingPassCount = sale.Flight.BoardingPassCount
            },
            Items = sale.Items.Select(i => new ArticleInfo
            {
                Text = i.Text, Quantity = i.Quantity, UnitOfMeasure = Enum.Parse<UnitOfMeasure>(i.Unit, true), UnitPrice = i.UnitPrice, Total = i.Total
            }).ToList(),
            Payments = Lanes.Payments(sale).Select(p => new PaymentInfo { PaymentType = Enum.Parse<PaymentType>(p.Type, true), Amount = p.Amount }).ToList(),
            IsSealingRequired = sale.IsSealingRequired
        };
    }
}
