// Stand-in replacement of the app's backend (which cannot be had), serving the endpoints the client calls:
// SOAP-style base /app/svc/, Web API base /api/, placeholder images under /images/ and /app/thumbs/.
namespace ViewerApi;

public static class ViewerApiServer
{
    // A valid 1x1 grey PNG, answered for every still image and thumbnail.
    public static readonly byte[] PlaceholderPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR42mM4AAAAwgDB/9Yt3AAAAABJRU5ErkJggg==");

    public static ViewerStore StoreOf(WebApplication app) => app.Services.GetRequiredService<ViewerStore>();

    // The address the server listens on, once started (e.g. after StartAsync with --urls http://127.0.0.1:0).
    public static string BaseUrl(WebApplication app) => app.Urls.First().TrimEnd('/');

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args ?? []);
        if (string.IsNullOrWhiteSpace(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.PropertyNameCaseInsensitive = true;
        });
        builder.Services.Configure<RouteHandlerOptions>(o => o.ThrowOnBadRequest = true);
        var store = ViewerStore.Load(Path.Combine(AppContext.BaseDirectory, "data.json"), builder.Configuration["min-version"]);
        builder.Services.AddSingleton(store);

        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            try { await next(context); }
            catch (BadHttpRequestException e) when (!context.Response.HasStarted)
            {
                await Json(Fail<bool>(false, "", "The request could not be read: " + e.Message), e.StatusCode).ExecuteAsync(context);
            }
        });
        MapSoap(app.MapGroup("/app/svc").AddEndpointFilter(RejectMissingBody));
        MapWebApi(app.MapGroup("/api").AddEndpointFilter(RejectMissingBody));
        app.MapGet("/images/{**path}", () => Results.Bytes(PlaceholderPng, "image/png"));
        app.MapGet("/app/thumbs/{**path}", () => Results.Bytes(PlaceholderPng, "image/png"));
        return app;
    }

    static void MapSoap(RouteGroupBuilder svc)
    {
        svc.MapPost("/App", (Credentials b, HttpRequest r, ViewerStore s) =>
        {
            var user = s.Authenticate(b.UserName, b.Password);
            if (user != null && !s.AllowanceUsed(user)) return Json(new CommandResult<UserView>(s.ViewOf(user, BaseOf(r)), []));
            var message = user != null ? "You have used today's login allowance. Please try again tomorrow."
                : s.IsPending(b.UserName, b.Password) ? "Your account is pending approval." : "Invalid username or password.";
            return Json(new CommandResult<UserView>(null, [new("", message)]));
        });

        svc.MapPost("/SessionTime", (SessionBody b, ViewerStore s) => Json(s.AddSession(b)));

        svc.MapGet("/AvailableRooms", (HttpRequest r, ViewerStore s) =>
            Json(s.CenterNamed(r.Query["FacilityName"])?.Rooms.Select(x => new AvailableRoom(x.Id.ToString(), x.Name, $"rooms/{x.Id}.jpg")).ToList()
                 ?? []));

        svc.MapGet("/Clients", (ViewerStore s) => Json(s.Centers.Select(c => new Client(c.Id, c.Name)).ToList()));

        svc.MapPost("/VerifyUsername", (UsernameBody b, ViewerStore s) => Json(!s.UsernameTaken(b.UserName)));

        svc.MapPost("/RequestCameraAccess", (CameraAccessRequest b, ViewerStore s) =>
        {
            s.Record("camera-access-request", s.CameraAccessRequests, b);
            return Json(new { });
        });
    }

    static void MapWebApi(RouteGroupBuilder api)
    {
        api.MapPost("/mobile-configuration/update-status", (UpdateStatusRequest b, ViewerStore s) =>
        {
            var minimum = b.Platform == null ? null : s.MinimumVersions.GetValueOrDefault(b.Platform.Trim());
            var required = minimum != null && IsOlder(b.Version, minimum);
            var message = required ? $"Version {b.Version} is no longer supported on {b.Platform}; please update to {minimum} or later." : null;
            return Json(new CommandResult<UpdateStatus>(new(required, message), []));
        });

        api.MapPost("/account/login", (Credentials b, ViewerStore s) => s.Authenticate(b.UserName, b.Password) is { } user
            ? Json(new ApiResult<SignInResult>(new(true, user.UserId), []))
            : Json(Fail(new SignInResult(false, null), "", "Invalid username or password.")));

        api.MapGet("/cameras/viewability", (HttpRequest r, ViewerStore s) =>
        {
            var user = int.TryParse(r.Query["UserId"], out var id) ? s.Users.FirstOrDefault(u => u.UserId == id) : null;
            return user != null
                ? Json(new ApiResult<CameraResult>(new(s.CamerasOf(user, BaseOf(r))), []))
                : Json(Fail(new CameraResult([]), "UserId", $"Unknown user '{r.Query["UserId"]}'."));
        });

        api.MapPost("/email/support", (SupportTicket b, ViewerStore s) =>
        {
            var v = new Checks(s);
            v.Required("Preschool", b.Preschool);
            v.Required("TicketReason", b.TicketReason);
            v.Email("Email", b.Email);
            v.Required("Name", b.Name);
            return Verdict(v, () => s.Record("support-ticket", s.SupportTickets, b));
        });

        api.MapPost("/email/viewing-change-request", (ViewingChangeRequest b, ViewerStore s) =>
        {
            s.Record("viewing-change-request", s.ViewingChangeRequests, b);
            return Json(new { });
        });

        api.MapPost("/classroom-hero/submit", (HeroStory b, ViewerStore s) =>
        {
            s.Record("classroom-hero", s.HeroStories, b);
            return Json(new ApiResult<bool>(true, []));
        });

        api.MapPost("/stream-shield/violation", (Violation b, ViewerStore s) =>
        {
            s.Record("stream-shield-violation", s.Violations, b);
            return Json(new { });
        });

        api.MapGet("/options/countries", (ViewerStore s) =>
            Json(new ApiResult<List<OptionItem<string>>>(s.Countries.Select(c => new OptionItem<string>(c.Value, c.Label, null)).ToList(), [])));

        api.MapGet("/options/territories", (HttpRequest r, ViewerStore s) =>
        {
            var country = s.FindCountry(r.Query["country"]) ?? s.FindCountry("US") ?? s.Countries.First();
            return Json(new ApiResult<List<OptionItem<int>>>(country.Territories, []));
        });

        api.MapGet("/options/classes", (HttpRequest r, ViewerStore s) =>
        {
            var center = s.FindCenter(r.Query["centerId"]);
            if (center == null) return Json(Fail(new List<OptionItem<int>>(), "CenterId", $"Unknown preschool '{r.Query["centerId"]}'."));
            var classes = center.Rooms.Select(x => new OptionItem<int>(x.Id, x.Name, "Camera"))
                .Concat(center.Groups.Select(x => new OptionItem<int>(x.Id, x.Name, "Group"))).ToList();
            return Json(new ApiResult<List<OptionItem<int>>>(classes, []));
        });

        var validate = api.MapGroup("/account/register/mobile/validate");
        validate.MapPost("/parent-start", (ParentStart b, ViewerStore s) => Check(s, v => v.ParentStart(b)));
        validate.MapPost("/relative-start", (RelativeStart b, ViewerStore s) => Check(s, v => v.RelativeStart(b)));
        validate.MapPost("/details", (Details b, ViewerStore s) => Check(s, v => v.Details(b)));
        validate.MapPost("/email-address", (EmailCheck b, ViewerStore s) => Check(s, v => v.EmailAddress(b)));
        validate.MapPost("/parent-account", (ParentAccount b, ViewerStore s) => Check(s, v => v.ParentAccount(b)));
        validate.MapPost("/relative-account", (RelativeAccount b, ViewerStore s) => Check(s, v => v.RelativeAccount(b)));
        validate.MapPost("/cameras", (CamerasStep b, ViewerStore s) => Check(s, v => v.Cameras(b)));

        api.MapPost("/account/register/mobile/parent", (ParentRegistration b, ViewerStore s) =>
        {
            lock (s)
            {
                var v = new Checks(s);
                v.Step(b.StartStep, "StartStep", v.ParentStart);
                v.Step(b.DetailsStep, "DetailsStep", v.Details);
                v.Step(b.AccountStep, "AccountStep", v.ParentAccount);
                v.Step(b.CamerasStep, "CamerasStep", x => v.Cameras(x, b.AccountStep?.CenterId));
                return Verdict(v, () => s.Record("registration", s.Registrations, new Registration("Parent",
                    b.AccountStep.Username.Trim(), b.AccountStep.Password, b.AccountStep.EmailAddress.Trim(), b.AccountStep.CenterId.Value, b)));
            }
        });

        api.MapPost("/account/register/mobile/relative", (RelativeRegistration b, ViewerStore s) =>
        {
            lock (s)
            {
                var v = new Checks(s);
                v.Step(b.StartStep, "StartStep", v.RelativeStart);
                v.Step(b.DetailsStep, "DetailsStep", v.Details);
                v.Step(b.AccountStep, "AccountStep", v.RelativeAccount);
                return Verdict(v, () => s.Record("registration", s.Registrations, new Registration("Relative",
                    b.AccountStep.Username.Trim(), b.AccountStep.Password, b.AccountStep.EmailAddress.Trim(), b.AccountStep.CenterId.Value, b)));
            }
        });
    }

    static string BaseOf(HttpRequest r) => $"{r.Scheme}://{r.Host}{r.PathBase}";

    static IResult Json(object value, int status = 200) => Results.Json(value, statusCode: status);

    static ApiResult<T> Fail<T>(T result, string property, string message) => new(result, [new(property, message)]);

    static IResult Check(ViewerStore s, Action<Checks> check)
    {
        var v = new Checks(s);
        check(v);
        return Verdict(v);
    }

    // ApiResult<bool>: true with no failures, else 400 with one failure per problem.
    static IResult Verdict(Checks v, Action onSuccess = null)
    {
        if (v.Failures.Count > 0) return Json(new ApiResult<bool>(false, v.Failures.Distinct().ToList()), 400);
        onSuccess?.Invoke();
        return Json(new ApiResult<bool>(true, []));
    }

    // Version older than minimum, by dotted numeric segments (missing = 0); an unparsable version is too old.
    static bool IsOlder(string version, string minimum)
    {
        static int[] Parse(string text) => text?.Trim().Split('.').Select(p => int.TryParse(p, out var n) && n >= 0 ? n : -1).ToArray();
        var have = Parse(version);
        var need = Parse(minimum);
        if (have == null || have.Contains(-1)) return true;
        if (need == null || need.Contains(-1)) return false;
        for (var i = 0; i < Math.Max(have.Length, need.Length); i++)
        {
            var (a, b) = (i < have.Length ? have[i] : 0, i < need.Length ? need[i] : 0);
            if (a != b) return a < b;
        }
        return false;
    }

    // A body that is absent or JSON null binds as null: answer a readable 400 instead of failing inside the handler.
    static async ValueTask<object> RejectMissingBody(EndpointFilterInvocationContext context, EndpointFilterDelegate next) =>
        context.Arguments.Any(a => a == null)
            ? Json(Fail<bool>(false, "", "The request body is missing."), 400)
            : await next(context);
}
