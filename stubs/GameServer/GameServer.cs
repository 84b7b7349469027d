// Stand-in for the game's server: the service that SkyVuNetworkProxy calls and the data file it
// downloads, over HTTP on 127.0.0.1. Users, accounts, sessions, buddy requests and buddy lists are
// kept in a data file, so that a later start finds them. It sends nothing anywhere.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

using Newtonsoft.Json;
using SharpCompress.Compressors.LZMA;

using SkyVu.Common.Enums;
using SkyVuEngine.Core.Crypto;
using SkyVuEngine.SkyVuNetwork.Client.Entities;

public class GameServer
{
    private const string DATA_PATH = "/datadev/compiledgamedata";
    private const string LOGIN_REWARD = "DailyLoginReward";

    private class User
    {
        public int Id;
        public string GamerTag;
        public string Password;
        public string Token;
    }

    private class Account
    {
        public int Id;
        public int UserId;
        public int Type;
        public string Email;
    }

    private class Request
    {
        public int Id;
        public int From;
        public int To;
        public int Status;
    }

    private class Buddy
    {
        public int Id;
        public int BigId;
        public int SmallId;
    }

    private class Data
    {
        public int LastId;
        public List<User> Users = new List<User>();
        public List<Account> Accounts = new List<Account>();
        public List<Request> Requests = new List<Request>();
        public List<Buddy> Buddies = new List<Buddy>();
    }

    private readonly StandardEncryption _encryption = new StandardEncryption();
    private readonly HttpListener _listener = new HttpListener();
    private readonly string _dataFile;
    private readonly Data _data;

    /// <summary>
    /// Keeps its users in folder/users.json and writes the data file to folder/compiledgamedata
    /// from the compiledgamedata.json shipped beside it.
    /// </summary>
    public GameServer(string folder)
    {
        Directory.CreateDirectory(folder);
        _dataFile = Path.Combine(folder, "users.json");
        _data = File.Exists(_dataFile) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(_dataFile)) : new Data();
        CompiledGameData = Path.Combine(folder, "compiledgamedata");

        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "compiledgamedata.json"));
        byte[] text = Encoding.UTF8.GetBytes(_encryption.Encrypt(json));
        using (FileStream file = File.Create(CompiledGameData))
        using (MemoryStream body = new MemoryStream())
        {
            using (LzmaStream lzma = new LzmaStream(new LzmaEncoderProperties(), false, body))
            {
                lzma.Write(text, 0, text.Length);
                file.Write(lzma.Properties, 0, 5);
            }
            file.Write(BitConverter.GetBytes((long)text.Length), 0, 8);
            body.WriteTo(file);
        }
    }

    /// <summary>
    /// The data file, read again at each download.
    /// </summary>
    public string CompiledGameData { get; private set; }

    public static void Main(string[] args)
    {
        string folder = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "serverdata");
        new GameServer(folder).Start(int.Parse(args[0]));
        Console.WriteLine("Game server stand-in on http://127.0.0.1:" + args[0] + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start(int port)
    {
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        _listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    private void Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }

            try
            {
                byte[] body = context.Request.RawUrl == DATA_PATH ? File.ReadAllBytes(CompiledGameData) : Encoding.UTF8.GetBytes(Reply(context.Request));
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine("Game server stand-in: " + e.Message);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }
    }

    /// <summary>
    /// A GET carries the encrypted entity after the service's name, with '_' and '!' in place of
    /// '+' and '/'; a POST carries it in the form field Data. The reply is encrypted but for "null"
    /// and a request without entity; a failure is a bare negative code to a POST and an error
    /// entity to a GET.
    /// </summary>
    private string Reply(HttpListenerRequest request)
    {
        string[] path = request.RawUrl.Trim('/').Split(new[] { '/' }, 2);
        bool isPost = request.HttpMethod == "POST";
        string data = isPost
            ? HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd())["Data"]
            : path.Length > 1 && path[1].Length > 0 ? path[1].Replace('_', '+').Replace('!', '/') : null;
        string json = data == null ? null : _encryption.Decrypt(data);

        string reply = Handle((Services)Enum.Parse(typeof(Services), path[0]), json);
        File.WriteAllText(_dataFile, JsonConvert.SerializeObject(_data));

        int code;
        bool failed = int.TryParse(reply, out code) && code < 0;
        if (json == null || reply == "null" || (failed && isPost))
        {
            return reply;
        }
        return _encryption.Encrypt(failed ? new ErrorEntity { ErrorCode = code }.Serialize() : reply);
    }

    private string Handle(Services service, string json)
    {
        switch (service)
        {
            case Services.TimeStamp:
                return DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
            case Services.CreateUser:
                UserEntity newUser = JsonConvert.DeserializeObject<UserEntity>(json);
                if (FindUser(newUser.GamerTag) != null)
                {
                    return Fail(ErrorCodes.Account_GamerTagTaken);
                }
                return AddUser(newUser.GamerTag, newUser.Catalog).Id.ToString();
            case Services.CreateAccount:
                CategoryEntity account = JsonConvert.DeserializeObject<CategoryEntity>(json);
                if (FindAccount(account.AccountType, account.Category) != null)
                {
                    return Fail(ErrorCodes.Account_EmailTaken);
                }
                return AddAccount(account.UserId, account.AccountType, account.Category).Id.ToString();
            case Services.GetUserIdByCategory:
                CategoryEntity category = JsonConvert.DeserializeObject<CategoryEntity>(json);
                Account found = FindAccount(category.AccountType, category.Category);
                return found == null ? "null" : found.UserId.ToString();
            case Services.GetUser:
                UserEntity query = JsonConvert.DeserializeObject<UserEntity>(json);
                User user = query.GamerTag != null ? FindUser(query.GamerTag) : UserById(query.UserId);
                return user == null ? "null" : new UserEntity { UserId = user.Id, GamerTag = user.GamerTag }.Serialize();
            case Services.UserLogin:
                return Login(JsonConvert.DeserializeObject<CategoryEntity>(json));
            case Services.LoginUserOAuth:
                return LoginOAuth(JsonConvert.DeserializeObject<CategoryEntity>(json));
            default:
                GeneralMessageEntity message = JsonConvert.DeserializeObject<GeneralMessageEntity>(json);
                User me = UserById(message.UserId);
                if (me == null || me.Token == null || me.Token != message.Catalog)
                {
                    return Fail(ErrorCodes.Account_InvalidCat);
                }
                return HandleForUser(service, me, message.Message);
        }
    }

    /// <summary>
    /// The user's password starts a new session; the session token of the user's current session
    /// keeps it.
    /// </summary>
    private string Login(CategoryEntity login)
    {
        User user = UserById(login.UserId);
        if (user == null || login.Catalog == null || (login.Catalog != user.Password && login.Catalog != user.Token))
        {
            return Fail(ErrorCodes.Account_InvalidCat);
        }
        if (login.Catalog == user.Password)
        {
            user.Token = Guid.NewGuid().ToString("N");
        }
        return new CategoryEntity { UserId = user.Id, Catalog = user.Token, Aux1 = LOGIN_REWARD }.Serialize();
    }

    /// <summary>
    /// Any non-empty access token signs in: by id that user, by e-mail the user of that account,
    /// made with the account at its first sign-in.
    /// </summary>
    private string LoginOAuth(CategoryEntity login)
    {
        if (string.IsNullOrEmpty(login.AccountToken))
        {
            return Fail(ErrorCodes.Account_InvalidCat);
        }
        User user;
        if (login.Category == null)
        {
            user = UserById(login.UserId);
        }
        else
        {
            Account account = FindAccount(login.AccountType, login.Category);
            user = account == null ? AddUser(login.Category, null) : UserById(account.UserId);
            if (account == null)
            {
                AddAccount(user.Id, login.AccountType, login.Category);
            }
        }
        if (user == null)
        {
            return Fail(ErrorCodes.Processor_UserDoesNotExist);
        }
        user.Token = Guid.NewGuid().ToString("N");
        return new UserEntity { UserId = user.Id, GamerTag = user.GamerTag, Catalog = user.Token }.Serialize();
    }

    private string HandleForUser(Services service, User me, string message)
    {
        BuddyRequestEntity request = message == null ? null : JsonConvert.DeserializeObject<BuddyRequestEntity>(message);
        switch (service)
        {
            case Services.ValidLogin:
                return me.Id.ToString();
            case Services.CreateBuddy:
                if (UserById(request.RequestedUserId) == null)
                {
                    return Fail(ErrorCodes.Processor_UserDoesNotExist);
                }
                Request sent = new Request { Id = ++_data.LastId, From = me.Id, To = request.RequestedUserId, Status = (int)BuddyRequestStatus.Sent };
                _data.Requests.Add(sent);
                return sent.Id.ToString();
            case Services.UpdateBuddyRequest:
                Request update = _data.Requests.Find(r => r.Id == request.BuddyRequestId && r.To == me.Id);
                if (update == null)
                {
                    return Fail(ErrorCodes.Get_UserDoesNotExist);
                }
                update.Status = request.BuddyRequestStatusId;
                if (update.Status == (int)BuddyRequestStatus.Accepted)
                {
                    _data.Buddies.Add(new Buddy { Id = ++_data.LastId, BigId = Math.Max(update.From, update.To), SmallId = Math.Min(update.From, update.To) });
                }
                return update.Id.ToString();
            case Services.DeleteBuddyList:
                int buddyListId = JsonConvert.DeserializeObject<BuddyListEntity>(message).BuddyListId;
                return _data.Buddies.RemoveAll(b => b.Id == buddyListId && (b.BigId == me.Id || b.SmallId == me.Id)).ToString();
            case Services.GetBuddyList:
                return JsonConvert.SerializeObject(BuddyLists(me));
            case Services.GetBuddyRequests:
                return JsonConvert.SerializeObject(BuddyRequests(me));
            case Services.GetBatchedUserData:
                return new BatchedUserDataEntity { BuddyLists = BuddyLists(me), BuddyRequests = BuddyRequests(me) }.Serialize();
        }
        throw new ArgumentException("Unknown service " + service);
    }

    /// <summary>
    /// The user's buddies, each named by the other user's gamer tag.
    /// </summary>
    private List<BuddyListEntity> BuddyLists(User me)
    {
        return _data.Buddies.Where(b => b.BigId == me.Id || b.SmallId == me.Id).Select(b => new BuddyListEntity
        {
            BuddyListId = b.Id,
            BigId = b.BigId,
            SmallId = b.SmallId,
            BuddyGamerTag = UserById(b.BigId == me.Id ? b.SmallId : b.BigId).GamerTag
        }).ToList();
    }

    /// <summary>
    /// The requests sent to the user.
    /// </summary>
    private List<BuddyRequestEntity> BuddyRequests(User me)
    {
        return _data.Requests.Where(r => r.To == me.Id).Select(r => new BuddyRequestEntity
        {
            BuddyRequestId = r.Id,
            RequestedUserId = r.To,
            RequesterGamerTag = UserById(r.From).GamerTag,
            BuddyRequestStatusId = r.Status
        }).ToList();
    }

    private User AddUser(string gamerTag, string password)
    {
        User user = new User { Id = ++_data.LastId, GamerTag = gamerTag, Password = password };
        _data.Users.Add(user);
        return user;
    }

    private Account AddAccount(int userId, int type, string email)
    {
        Account account = new Account { Id = ++_data.LastId, UserId = userId, Type = type, Email = email };
        _data.Accounts.Add(account);
        return account;
    }

    private User FindUser(string gamerTag)
    {
        return _data.Users.Find(u => string.Equals(u.GamerTag, gamerTag, StringComparison.OrdinalIgnoreCase));
    }

    private User UserById(int id)
    {
        return _data.Users.Find(u => u.Id == id);
    }

    private Account FindAccount(int type, string email)
    {
        return _data.Accounts.Find(a => a.Type == type && string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
    }

    private static string Fail(ErrorCodes code)
    {
        return ((int)code).ToString();
    }
}
