// Stand-in for the game's REST backend: users, sessions and staking requests kept in memory, served over HTTP on the loopback address it is given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class Backend : IDisposable
{
    class User
    {
        public string _id, name, email, password;
    }

    class Staking
    {
        public string _id, status = "pending";
        public int firstPlayerStakeCoins, secondPlayerStakeCoins;
        public User firstPlayer, secondPlayer;
    }

    public readonly string address;
    readonly HttpListener listener = new HttpListener();
    readonly List<User> users = new List<User>();
    readonly Dictionary<string, User> sessions = new Dictionary<string, User>();
    readonly List<Staking> stakings = new List<Staking>();

    public Backend(string address)
    {
        this.address = address;
        listener.Prefixes.Add(address + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static string FreeAddress()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return "http://127.0.0.1:" + port;
    }

    public void Dispose()
    {
        listener.Close();
    }

    void Serve()
    {
        try
        {
            while (true)
            {
                var context = listener.GetContext();
                var request = context.Request;
                sessions.TryGetValue(request.Headers["Authorization"]?.Replace("Bearer ", "") ?? "", out var caller);
                var (code, message, body) = Answer(request.Url.AbsolutePath, request.HasEntityBody ? JsonNode.Parse(request.InputStream) : null, caller);
                context.Response.StatusCode = code;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { code, message, body })));
                context.Response.Close();
            }
        }
        catch (HttpListenerException)
        {
        }
    }

    (int, string, object) Answer(string path, JsonNode sent, User caller)
    {
        if (path == "/user/userSignUp")
        {
            var user = new User { _id = NewId(), name = (string)sent["name"], email = (string)sent["email"], password = (string)sent["password"] };
            if (string.IsNullOrEmpty(user.name) || string.IsNullOrEmpty(user.email) || string.IsNullOrEmpty(user.password))
            {
                return (400, "Name, email and password are required", null);
            }
            if (users.Any(u => u.email == user.email))
            {
                return (409, "This email is already registered", null);
            }
            users.Add(user);
            return (200, "Signed up", Session(user));
        }
        if (path == "/user/userSignIn")
        {
            var user = users.FirstOrDefault(u => u.email == (string)sent["email"] && u.password == (string)sent["password"]);
            return user == null ? (401, "Wrong email or password", null) : (200, "Signed in", Session(user));
        }
        if (caller == null)
        {
            return (401, "Invalid or missing token", null);
        }
        if (path == "/staking/stakingRequest")
        {
            var staking = new Staking { _id = NewId(), firstPlayerStakeCoins = (int)sent["firstPlayerStakeCoins"], firstPlayer = caller };
            stakings.Add(staking);
            return (200, "Staking requested", View(staking));
        }
        if (path == "/staking/getAllStakingRequests")
        {
            return (200, "Pending staking requests", stakings.Where(s => s.status == "pending").Select(View).ToList());
        }
        string status = path == "/staking/acceptStakingRequest" ? "accepted" : path == "/staking/cancelStakingRequest" ? "cancelled" : null;
        if (status == null)
        {
            return (404, "Not found", null);
        }
        var found = stakings.FirstOrDefault(s => s.status == "pending" && s._id == (string)sent["stakingId"]);
        if (found == null)
        {
            return (404, "No pending staking request with this id", null);
        }
        found.status = status;
        if (status == "accepted")
        {
            found.secondPlayer = caller;
            found.secondPlayerStakeCoins = (int)sent["secondPlayerStakeCoins"];
        }
        return (200, "Staking request " + status, new { found._id, found.status, found.firstPlayerStakeCoins, found.secondPlayerStakeCoins, firstPlayer = found.firstPlayer._id, secondPlayer = found.secondPlayer?._id });
    }

    object Session(User user)
    {
        string token = NewId();
        sessions[token] = user;
        return new { generateToken = token, user_id = user._id };
    }

    static object View(Staking staking)
    {
        return new { staking._id, staking.status, staking.firstPlayerStakeCoins, staking.secondPlayerStakeCoins, firstPlayer = new { staking.firstPlayer._id, staking.firstPlayer.name } };
    }

    static string NewId()
    {
        return Guid.NewGuid().ToString("N");
    }
}
