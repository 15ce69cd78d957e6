// Stand-in for the licence web API server, which cannot be had here. It serves, with HttpListener
// and in memory, exactly the routes that DatabaseModelManagerService calls. Like any stand-in for a
// licence server it always refuses: every licence stays unactivated and has no key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using GalviNor.Integration.Utility.DatabaseAccess.Models;

using Newtonsoft.Json;

namespace LicenseApi
{
    public class LicenseApiServer : IDisposable
    {
        private readonly HttpListener _Listener = new HttpListener();

        private readonly string _BasePath;

        private readonly List<User> _Users = new List<User>();

        private readonly Dictionary<int, License> _Licenses = new Dictionary<int, License>();

        private readonly Dictionary<int, List<Computer>> _Computers = new Dictionary<int, List<Computer>>();

        private int _LastId = 0;

        public LicenseApiServer(string prefix)
        {
            _Listener.Prefixes.Add(prefix);
            _BasePath = new Uri(prefix).AbsolutePath;
        }

        public List<Statistic> Statistics { get; } = new List<Statistic>();

        public void Start()
        {
            _Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _Listener.Close();
        }

        private void Serve()
        {
            while (_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                var request = context.Request;
                var path = request.Url.AbsolutePath.Substring(_BasePath.Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
                var status = 200;
                var json = "";
                try
                {
                    var body = new StreamReader(request.InputStream).ReadToEnd();
                    var result = Route(request.HttpMethod + " " + path[0], path, body);
                    if (result is null)
                    {
                        status = 404;
                    }
                    else
                    {
                        json = JsonConvert.SerializeObject(result);
                    }
                }
                catch (Exception)
                {
                    status = 500;
                }

                Console.WriteLine("{0} {1} {2}", request.HttpMethod, request.Url.AbsolutePath, status);
                var bytes = Encoding.UTF8.GetBytes(json);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private object Route(string route, string[] path, string body)
        {
            switch (route)
            {
                case "GET GetUserByPhone":
                    return FindUser(path[1]);
                case "POST AddUser":
                    var user = JsonConvert.DeserializeObject<User>(body);
                    user.Id = ++_LastId;
                    user.CreatedAt = DateTime.Now;
                    user.Password = Hash(user.Password);
                    _Users.Add(user);
                    _Licenses[user.Id] = new License { Id = ++_LastId, CreatedAt = DateTime.Now };
                    _Computers[user.Id] = new List<Computer>();
                    return user;
                case "PUT UpdateUser":
                    var update = JsonConvert.DeserializeObject<User>(body);
                    var index = _Users.FindIndex(u => u.Id == update.Id);
                    if (index < 0)
                    {
                        return null;
                    }
                    update.Password = _Users[index].Password;
                    return _Users[index] = update;
                case "PUT DeleteUser":
                    var id = int.Parse(path[1]);
                    if (_Users.RemoveAll(u => u.Id == id) == 0)
                    {
                        return null;
                    }
                    Statistics.RemoveAll(s => s.LicenseId == _Licenses[id].Id);
                    _Licenses.Remove(id);
                    return _Computers.Remove(id);
                case "PUT UpdatePassword":
                    user = FindUser(path[1]);
                    return user is null ? null : user.Password = Hash(path[2]);
                case "GET GetLicenseByPhone":
                    user = FindUser(path[1]);
                    return user is null ? null : _Licenses[user.Id];
                case "POST AddComputerByPhone":
                    user = FindUser(path[1]);
                    if (user is null)
                    {
                        return null;
                    }
                    var computer = JsonConvert.DeserializeObject<Computer>(body);
                    computer.Id = ++_LastId;
                    computer.CreatedAt = DateTime.Now;
                    _Computers[user.Id].Add(computer);
                    return computer;
                case "GET GetComputersByPhone":
                    user = FindUser(path[1]);
                    return user is null ? null : _Computers[user.Id];
                case "DELETE DeleteComputer":
                    id = int.Parse(path[1]);
                    return _Computers.Values.Sum(list => list.RemoveAll(c => c.Id == id)) == 0 ? null : (object)id;
                case "POST AddStatByPhone":
                    user = FindUser(path[2]);
                    if (user is null)
                    {
                        return null;
                    }
                    var statistic = new Statistic { Id = ++_LastId, LicenseId = _Licenses[user.Id].Id, ActionId = int.Parse(path[1]) };
                    statistic.CreatedAt = path.Length > 3 ? DateTime.Parse(path[3], CultureInfo.InvariantCulture) : DateTime.Now;
                    Statistics.Add(statistic);
                    return statistic;
                default:
                    return null;
            }
        }

        private User FindUser(string phone)
        {
            return _Users.FirstOrDefault(u => u.Phone == phone);
        }

        private static string Hash(string password)
        {
            var salt = new byte[16];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            var hash = new Rfc2898DeriveBytes(password, salt, 100000).GetBytes(20);
            return Convert.ToBase64String(salt.Concat(hash).ToArray());
        }
    }
}
