// Stand-in replacement of the app's backend (which cannot be had), serving the endpoints the client calls:
// the seed data, the recorded submissions, the wire shapes and the registration checks.
using System.Text.Json;
using System.Text.RegularExpressions;

namespace ViewerApi;

// Seed data (data.json)
public sealed record Room(int Id, string Name);

public sealed class Center
{
    public string Id { get; set; }
    public string Name { get; set; }
    public List<Room> Rooms { get; set; } = [];
    public List<Room> Groups { get; set; } = [];
}

public sealed class UserRecord
{
    public string Username { get; set; }
    public string Password { get; set; }
    public int UserId { get; set; }
    public string Name { get; set; }
    public string Center { get; set; }
    public string UserType { get; set; }
    public string Level { get; set; }
    public string Position { get; set; }
    public string AxsDate { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string SessionLimit { get; set; }
    public string SessionTime { get; set; }
    public string Status { get; set; }
    public string LogCount { get; set; }
    public string OHoldM { get; set; }
    public string Ami { get; set; }
    public List<int> Rooms { get; set; } = [];
}

public sealed record Country(string Value, string Label, List<OptionItem<int>> Territories);

// Answers
public sealed record Failure(string PropertyName, string ErrorMessage);
public sealed record ApiResult<T>(T Result, List<Failure> ValidationFailures);
public sealed record CommandResult<T>(T Result, List<Failure> Errors)
{
    public bool HasErrors => Errors.Count > 0;
}
public sealed record Camera(string Id, string RoomName, string ThumbnailUrl, string StreamUrl, string StaticImageUrl);
public sealed record UserView(string Name, string Center, string UserType, string Level, string Position, string AxsDate,
    string Email, string Phone, string SessionLimit, string SessionTime, string Status, string LogCount, string OHoldM,
    string Ami, List<Camera> Cameras);
public sealed record Client(string Id, string Name);
public sealed record AvailableRoom(string Id, string Name, string ThumbnailUrl);
public sealed record OptionItem<T>(T Value, string Label, string Metadata);
public sealed record SignInResult(bool IsSignSuccessful, int? UserId);
public sealed record CameraResult(List<Camera> Cameras);
public sealed record UpdateStatus(bool ForcedUpdateRequired, string Message);

// Request bodies (bound case-insensitively); the recorded ones are kept as sent
public sealed record Credentials(string UserName, string Password);
public sealed record UpdateStatusRequest(string Version, string Platform);
public sealed record SessionBody(string UserEmail, int SessionSeconds);
public sealed record UsernameBody(string UserName);
public sealed record CameraAccessRequest(List<Camera> SelectedCameras, string Name, string Email, string Center);
public sealed record SupportTicket(string Preschool, string TicketReason, string Email, string Name);
public sealed record ViewingChangeRequest(string CenterName, string FullName, string Classes);
public sealed record HeroStory(string Name, string Email, string Preschool, string MyHeroStory);
public sealed record Violation(string UserName, string CenterName);
public sealed record ParentStart(string FirstName, string LastName, int ChildCount);
public sealed record RelativeStart(string FirstName, string LastName, string GuardianFirstName, string GuardianLastName,
    string GuardianEmailAddress, string GuardianRelationship);
public sealed record Details(string Address, string City, string Country, int? TerritoryId, string PostalCode, int? CenterId,
    string EmailAddress, string VerifyEmailAddress, string PhoneNumber);
public sealed record EmailCheck(string EmailAddress, int? CenterId);
public sealed record ParentAccount(int? CenterId, List<string> ChildNames, string Username, string Password, string EmailAddress);
public sealed record RelativeAccount(string EmailAddress, int? CenterId, string Username, string Password);
public sealed record ClassSelection(int ClassId, string ClassType);
public sealed record CamerasStep(int? CenterId, List<int> ClassIds, List<ClassSelection> ClassSelections);
public sealed record ParentRegistration(ParentStart StartStep, Details DetailsStep, ParentAccount AccountStep, CamerasStep CamerasStep);
public sealed record RelativeRegistration(RelativeStart StartStep, Details DetailsStep, RelativeAccount AccountStep);

// Recorded
public sealed record SessionReport(string UserEmail, int SessionSeconds, string Answer);
public sealed record Registration(string Kind, string Username, string Password, string EmailAddress, int CenterId, object Contract);

public sealed class ViewerStore
{
    public static readonly JsonSerializerOptions Json = new() { PropertyNameCaseInsensitive = true };
    const StringComparison Nocase = StringComparison.OrdinalIgnoreCase;

    public Dictionary<string, string> MinimumVersions { get; set; } = [];
    public List<Center> Centers { get; set; } = [];
    public List<UserRecord> Users { get; set; } = [];
    public List<Country> Countries { get; set; } = [];

    public List<SessionReport> SessionReports { get; } = [];
    public List<CameraAccessRequest> CameraAccessRequests { get; } = [];
    public List<SupportTicket> SupportTickets { get; } = [];
    public List<ViewingChangeRequest> ViewingChangeRequests { get; } = [];
    public List<HeroStory> HeroStories { get; } = [];
    public List<Violation> Violations { get; } = [];
    public List<Registration> Registrations { get; } = [];

    public static ViewerStore Load(string path, string minVersion)
    {
        var store = JsonSerializer.Deserialize<ViewerStore>(File.ReadAllText(path), Json);
        store.MinimumVersions = new(store.MinimumVersions, StringComparer.OrdinalIgnoreCase);
        if (!string.IsNullOrWhiteSpace(minVersion))
            foreach (var platform in store.MinimumVersions.Keys.ToList()) store.MinimumVersions[platform] = minVersion.Trim();
        return store;
    }

    public T Record<T>(string kind, List<T> list, T item)
    {
        lock (this)
        {
            list.Add(item);
            var line = $"recorded {kind} {JsonSerializer.Serialize(item, Json)}";
            Console.WriteLine(line);
        }
        return item;
    }

    public UserRecord FindUser(string username) =>
        Users.FirstOrDefault(u => string.Equals(u.Username, username?.Trim(), Nocase));
    public UserRecord Authenticate(string username, string password) =>
        FindUser(username) is { } u && u.Password == password ? u : null;
    public bool AllowanceUsed(UserRecord user) => Count(user.LogCount) >= Count(user.SessionLimit);
    public bool IsPending(string username, string password) =>
        Registrations.Any(r => string.Equals(r.Username, username?.Trim(), Nocase) && r.Password == password);
    public Center FindCenter(string id) => Centers.FirstOrDefault(c => c.Id == id?.Trim());
    public Center CenterNamed(string name) => Centers.FirstOrDefault(c => string.Equals(c.Name, name?.Trim(), Nocase));
    public Country FindCountry(string key) =>
        Countries.FirstOrDefault(c => string.Equals(c.Label, key?.Trim(), Nocase) || string.Equals(c.Value, key?.Trim(), Nocase));

    public bool UsernameTaken(string username) =>
        string.IsNullOrWhiteSpace(username) || FindUser(username) != null
        || Registrations.Any(r => string.Equals(r.Username, username.Trim(), Nocase));

    public bool EmailRegistered(string email, Center center) =>
        Users.Any(u => string.Equals(u.Center, center.Name, Nocase) && string.Equals(u.Email, email.Trim(), Nocase))
        || Registrations.Any(r => r.CenterId.ToString() == center.Id && string.Equals(r.EmailAddress, email.Trim(), Nocase));

    public List<Camera> CamerasOf(UserRecord user, string baseUrl) =>
        user.Rooms.Select(id => Centers.SelectMany(c => c.Rooms).FirstOrDefault(r => r.Id == id))
            .Where(r => r != null)
            .Select(r => new Camera(r.Id.ToString(), r.Name, $"../thumbs/{r.Id}.jpg",
                $"{baseUrl}/app/streams/{r.Id}.mp4", $"{baseUrl}/images/rooms/{r.Id}.jpg"))
            .ToList();

    public UserView ViewOf(UserRecord u, string baseUrl) =>
        new(u.Name, u.Center, u.UserType, u.Level, u.Position, u.AxsDate, u.Email, u.Phone, u.SessionLimit, u.SessionTime,
            u.Status, u.LogCount, u.OHoldM, u.Ami, CamerasOf(u, baseUrl));

    public string AddSession(SessionBody body)
    {
        lock (this)
        {
            var user = FindUser(body.UserEmail);
            string answer;
            if (user == null) answer = "Unknown user";
            else if (Count(user.LogCount) < Count(user.SessionLimit))
            {
                user.LogCount = (Count(user.LogCount) + 1).ToString();
                answer = "Received - Session Added";
            }
            else answer = "Received - Session Limit Reached";
            Record("session-time", SessionReports, new SessionReport(body.UserEmail, body.SessionSeconds, answer));
            return answer;
        }
    }

    static int Count(string value) => int.TryParse(value, out var n) ? n : 0;
}

// Server-side validation of the registration steps; one failure per problem.
public sealed class Checks(ViewerStore store)
{
    static readonly Regex EmailFormat = new(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

    public List<Failure> Failures { get; } = [];

    public void Fail(string property, string message) => Failures.Add(new(property, message));
    static string Words(string property) => Regex.Replace(property, "(?<=[a-z])(?=[A-Z])", " ");

    public bool Required(string property, string value)
    {
        if (!string.IsNullOrWhiteSpace(value)) return true;
        Fail(property, $"{Words(property)} is required.");
        return false;
    }

    public void Email(string property, string value)
    {
        if (Required(property, value) && !EmailFormat.IsMatch(value.Trim())) Fail(property, "Please enter a valid email address.");
    }

    public void Step<T>(T step, string name, Action<T> check)
    {
        if (step == null) Fail(name, $"{Words(name)} is required.");
        else check(step);
    }

    Center Center(int? id)
    {
        var center = id == null ? null : store.FindCenter(id.ToString());
        if (center == null) Fail("CenterId", "Please select a valid preschool.");
        return center;
    }

    void Username(string username)
    {
        if (Required("Username", username) && store.UsernameTaken(username)) Fail("Username", "This username is already taken.");
    }

    void Password(string password)
    {
        if (Required("Password", password) && password.Length < 6) Fail("Password", "Password must be at least 6 characters.");
    }

    void EmailFree(string email, Center center)
    {
        if (center != null && !string.IsNullOrWhiteSpace(email) && store.EmailRegistered(email, center))
            Fail("EmailAddress", "This email address is already registered at this preschool.");
    }

    public void ParentStart(ParentStart b)
    {
        Required("FirstName", b.FirstName);
        Required("LastName", b.LastName);
        if (b.ChildCount is < 1 or > 3) Fail("ChildCount", "Number of children must be between 1 and 3.");
    }

    public void RelativeStart(RelativeStart b)
    {
        Required("FirstName", b.FirstName);
        Required("LastName", b.LastName);
        Required("GuardianFirstName", b.GuardianFirstName);
        Required("GuardianLastName", b.GuardianLastName);
        Email("GuardianEmailAddress", b.GuardianEmailAddress);
        Required("GuardianRelationship", b.GuardianRelationship);
    }

    public void Details(Details b)
    {
        Required("Address", b.Address);
        Required("City", b.City);
        var country = store.FindCountry(b.Country);
        if (country == null) Fail("Country", "Please select a Country.");
        if (b.TerritoryId == null || (country != null && country.Territories.All(t => t.Value != b.TerritoryId)))
            Fail("TerritoryId", "Please select a State.");
        Required("PostalCode", b.PostalCode);
        Email("EmailAddress", b.EmailAddress);
        if (Required("VerifyEmailAddress", b.VerifyEmailAddress)
            && !string.Equals(b.EmailAddress?.Trim(), b.VerifyEmailAddress.Trim(), StringComparison.OrdinalIgnoreCase))
            Fail("VerifyEmailAddress", "Email Address and Verify Email Address must match.");
        Required("PhoneNumber", b.PhoneNumber);
        if (b.CenterId != null) Center(b.CenterId);
    }

    public void EmailAddress(EmailCheck b)
    {
        Email("EmailAddress", b.EmailAddress);
        EmailFree(b.EmailAddress, Center(b.CenterId));
    }

    public void ParentAccount(ParentAccount b)
    {
        var center = Center(b.CenterId);
        if (b.ChildNames == null || b.ChildNames.Count == 0) Fail("ChildNames", "Please enter your children's names.");
        else for (var i = 0; i < b.ChildNames.Count; i++)
            if (string.IsNullOrWhiteSpace(b.ChildNames[i])) Fail($"ChildNames[{i}]", $"Child #{i + 1}'s name is required.");
        Username(b.Username);
        Password(b.Password);
        Email("EmailAddress", b.EmailAddress);
        EmailFree(b.EmailAddress, center);
    }

    public void RelativeAccount(RelativeAccount b)
    {
        var center = Center(b.CenterId);
        Username(b.Username);
        Password(b.Password);
        Email("EmailAddress", b.EmailAddress);
        EmailFree(b.EmailAddress, center);
    }

    public void Cameras(CamerasStep b, int? fallbackCenterId = null)
    {
        var center = Center(b.CenterId ?? fallbackCenterId);
        if (b.ClassIds == null || b.ClassIds.Count == 0) Fail("ClassIds", "Please select at least one camera.");
        else if (center != null)
            foreach (var id in b.ClassIds.Where(id => center.Rooms.All(r => r.Id != id)))
                Fail("ClassIds", $"Class {id} is not a camera at {center.Name}.");
    }
}
