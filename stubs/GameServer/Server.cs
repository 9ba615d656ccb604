// Stand-in for the game's own server (accounts, app check, shop and payment records): a plain
// ASP.NET minimal API that answers by the last path segment of the URL, whatever host or prefix
// the client named, in the shapes the client reads (NewRestAppCheck, RstClient, InAppPayment).
// Users live in memory. A code request prints its 5-digit code to the console in place of the text
// message. Every term is unpaid: only a test's own in-process call (RecordPayment) records a
// payment; no endpoint, start option or setting can.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public class User
    {
        public int Id;
        public string Phone, Pin, Token;
        public bool Banned;
        /// <summary>Each term's paid-until time (unix seconds), by term number 1-4.</summary>
        public readonly Dictionary<int, long> PaidUntil = new Dictionary<int, long>();
        public readonly JsonArray Unlocked = new JsonArray();
    }

    public class Server
    {
        static readonly string[] TermNames = { "الفبا", "مزرعه حیوانات", "اولین کلمه ها", "کامیون ها" };
        static readonly string[] BundleFiles = { "alphabet.dlc", "animalfarm.dlc", "firstwords.dlc", "trucks.dlc" };

        readonly WebApplication app;
        readonly ConcurrentDictionary<string, User> users = new ConcurrentDictionary<string, User>();
        readonly ConcurrentDictionary<string, string> codes = new ConcurrentDictionary<string, string>();
        readonly ConcurrentDictionary<string, bool> verified = new ConcurrentDictionary<string, bool>();
        readonly Random random = new Random();
        int nextId = 100;

        /// <summary>The static texts the app check hands out (key → value); tests may change them.</summary>
        public readonly ConcurrentDictionary<string, string> Texts = new ConcurrentDictionary<string, string>
        {
            ["paymentText"] = "برای بازی، اشتراک یکی از بخش ها را بخرید.",
            ["hasPaymentUserData"] = "false",
            ["notHasPaymentUserData"] = "false",
            ["info_role"] = "قوانین بازی",
            ["instagram_link"] = "http://instagram.com/sampleplayroom",
            ["telegram_link"] = "http://telegram.me/sampleplayroomhelp",
        };

        /// <summary>Clients older than this version are told to update (force_update).</summary>
        public Version MinimumVersion = new Version(0, 0);
        public const string StoreLink = "https://store.example/app";

        /// <summary>The last path segment of every request, in order.</summary>
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        public string Url { get; private set; }

        Server(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            app = builder.Build();
            app.Map("{**path}", (Func<HttpContext, IResult>)Answer);
        }

        /// <summary>Starts the server; args as on the command line (--urls …).</summary>
        public static Server Start(params string[] args)
        {
            var server = new Server(args);
            server.app.StartAsync().GetAwaiter().GetResult();
            server.Url = server.app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return server;
        }

        public void Stop() => app.StopAsync().GetAwaiter().GetResult();
        public void WaitForShutdown() => app.WaitForShutdown();

        public User FindUser(string phone) => users.TryGetValue(phone, out User u) ? u : null;

        /// <summary>The code last texted to a number.</summary>
        public string CodeSentTo(string phone) => codes.TryGetValue(phone, out string c) ? c : null;

        /// <summary>Records a payment for a term (1-4) of an account, for the given days. Only an
        /// in-process caller can do this; no request can.</summary>
        public void RecordPayment(string phone, int term, int days) =>
            users[phone].PaidUntil[term] = Now + days * 86400L;

        static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        IResult Answer(HttpContext context)
        {
            string segment = context.Request.Path.Value.TrimEnd('/').Split('/').Last();
            Requests.Enqueue(segment);
            IQueryCollection q = context.Request.Query;
            string phone = q["phone_number"];
            switch (segment)
            {
                case "app_check": return Json(AppCheck(phone, q["password"], q["cv"], q["level_unlocked"]));
                case "check_beta": return Json(new JsonObject { ["result"] = 0 });
                case "verification_code":
                    if (users.ContainsKey(phone)) return Json(Status(false, 3, "این شماره قبلا ثبت نام کرده است"));
                    return Json(SendCode(phone));
                case "send_forget_verification":
                    if (!users.ContainsKey(phone)) return Json(Status(false, 4, "حسابی با این شماره نیست"));
                    return Json(SendCode(phone));
                case "verifcode":
                    if (!CodeMatches(phone, q["code"])) return Json(Status(false, 5, "کد وارد شده اشتباه است"));
                    verified[phone] = true;
                    return Json(Status(true, 200, "کد تایید شد"));
                case "register": return Json(Register(phone, q["password"], q["code"]));
                case "login": return Json(Login(phone, q["password"]));
                case "forget_pass":
                    if (!CodeMatches(phone, q["code"]) || !users.ContainsKey(phone)) return Json(Status(false, 5, "کد وارد شده اشتباه است"));
                    users[phone].Pin = q["password"];
                    codes.TryRemove(phone, out _);
                    return Json(Status(true, 200, "رمز عبور تغییر کرد"));
                case "shop":
                    User shopper = Authorised(phone, q["password"]);
                    JsonObject shop = Status(shopper != null, shopper != null ? 200 : 98, "");
                    shop["result"] = new JsonObject { ["data"] = new JsonObject { ["terms"] = Terms(shopper) } };
                    return Json(shop);
                case "parameter": return Json(Status(true, 200, ""));
                case "auth_by_google":
                    JsonObject google = Status(false, 6, "ورود با گوگل پشتیبانی نمی شود");
                    google["result"] = new JsonObject { ["message"] = "ورود با گوگل پشتیبانی نمی شود" };
                    return Json(google);
            }
            int bundle = Array.IndexOf(BundleFiles, segment);
            if (bundle >= 0) return Results.Text(Bundle(bundle), "application/octet-stream");
            return Results.Text("ok");
        }

        static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(), "application/json", Encoding.UTF8);

        static JsonObject Status(bool success, int code, string message) => new JsonObject
        {
            ["status"] = new JsonObject { ["is_success"] = success, ["status_code"] = code, ["status_message"] = message }
        };

        JsonObject SendCode(string phone)
        {
            string code = random.Next(10000, 100000).ToString();
            codes[phone] = code;
            verified.TryRemove(phone, out _);
            Console.WriteLine("[text message to " + phone + "] code: " + code);
            return Status(true, 200, "کد تایید برای شما ارسال شد");
        }

        bool CodeMatches(string phone, string code) => phone != null && codes.TryGetValue(phone, out string sent) && sent == code;

        User Authorised(string phone, string token) =>
            phone != null && users.TryGetValue(phone, out User u) && u.Token == token ? u : null;

        JsonObject Register(string phone, string pin, string code)
        {
            if (users.ContainsKey(phone)) return Status(false, 3, "این شماره قبلا ثبت نام کرده است");
            if (!CodeMatches(phone, code) || !verified.ContainsKey(phone)) return Status(false, 5, "کد وارد شده اشتباه است");
            var user = new User { Id = System.Threading.Interlocked.Increment(ref nextId), Phone = phone, Pin = pin, Token = Guid.NewGuid().ToString("N") };
            users[phone] = user;
            codes.TryRemove(phone, out _);
            JsonObject reply = Status(true, 200, "ثبت نام انجام شد");
            reply["result"] = new JsonObject
            {
                ["data"] = new JsonObject { ["id"] = user.Id, ["password"] = user.Token, ["has_payment"] = 0, ["is_banned"] = user.Banned ? 1 : 0 }
            };
            return reply;
        }

        JsonObject Login(string phone, string pin)
        {
            if (phone == null || !users.TryGetValue(phone, out User user) || user.Pin != pin)
                return Status(false, 5, "شماره یا رمز عبور اشتباه است");
            JsonObject reply = Status(true, 200, "خوش آمدید");
            reply["result"] = new JsonObject
            {
                ["data"] = new JsonObject
                {
                    ["user"] = new JsonObject { ["id"] = user.Id, ["password"] = user.Token, ["is_banned"] = user.Banned ? 1 : 0 },
                    ["terms"] = Terms(user),
                    ["level_unlocked"] = user.Unlocked.DeepClone()
                }
            };
            return reply;
        }

        JsonObject AppCheck(string phone, string token, string clientVersion, string levelUnlocked)
        {
            User user = Authorised(phone, token);
            if (user == null && !string.IsNullOrEmpty(phone) && users.ContainsKey(phone))
                return Status(false, 98, "این حساب در دستگاه دیگری وارد شده است");
            if (user != null && !string.IsNullOrEmpty(levelUnlocked) && levelUnlocked.TrimStart().StartsWith("["))
                foreach (JsonNode unlock in JsonNode.Parse(levelUnlocked).AsArray()) user.Unlocked.Add(unlock.DeepClone());
            bool outdated = Version.TryParse(clientVersion, out Version v) && v < MinimumVersion;
            var data = new JsonObject
            {
                ["user"] = user == null ? null : new JsonObject { ["id"] = user.Id, ["p_one_count"] = 0, ["p_two_count"] = 0, ["p_one_internet"] = 0 },
                ["static_text"] = new JsonArray(Texts.Select(t => (JsonNode)new JsonObject { ["key"] = t.Key, ["value"] = t.Value }).ToArray()),
                ["bundles"] = new JsonArray(Enumerable.Range(0, 4).Select(i => (JsonNode)new JsonObject
                {
                    ["id"] = i + 1,
                    ["name"] = TermNames[i],
                    ["android_link"] = "https://dl.example/bundles/android/" + BundleFiles[i],
                    ["android_size"] = Math.Round(Encoding.UTF8.GetByteCount(Bundle(i)) / 1000000.0, 4)
                }).ToArray()),
                ["now"] = Now,
                ["terms"] = Terms(user),
                ["force_update"] = outdated ? 1 : 0,
                ["betta_version"] = 0,
                ["is_banned"] = user != null && user.Banned ? 1 : 0,
                ["last_version"] = new JsonObject
                {
                    ["id"] = 1, ["major_version"] = MinimumVersion.Major, ["minor_version"] = MinimumVersion.Minor,
                    ["revision"] = 0, ["version_info"] = "", ["version_link"] = StoreLink
                },
                ["level_unlocked"] = user == null ? new JsonArray() : user.Unlocked.DeepClone()
            };
            JsonObject reply = Status(true, 200, "");
            reply["result"] = new JsonObject { ["message"] = "", ["data"] = data };
            return reply;
        }

        JsonArray Terms(User user) => new JsonArray(Enumerable.Range(1, 4).Select(term =>
        {
            var paid = new JsonArray();
            if (user != null && user.PaidUntil.TryGetValue(term, out long until)) paid.Add(new JsonObject { ["finish_timestamp"] = until });
            return (JsonNode)new JsonObject
            {
                ["term_number"] = term,
                ["package_id"] = term,
                ["package_title"] = TermNames[term - 1],
                ["package_price"] = "150000",
                ["package_description"] = "اشتراک یک ساله " + TermNames[term - 1],
                // Each package holds its term and the next one as a gift.
                ["package"] = new JsonObject
                {
                    ["terms"] = new JsonArray(
                        new JsonObject { ["term"] = new JsonObject { ["term_number"] = term } },
                        new JsonObject { ["term"] = new JsonObject { ["term_number"] = term % 4 + 1 } })
                },
                ["has_payment"] = paid
            };
        }).ToArray());

        /// <summary>A term's level bundle in the engine stand-in's plain format: one scene path a line.</summary>
        static string Bundle(int term)
        {
            string[] scenes;
            switch (term)
            {
                case 0:
                    scenes = new[] { "1-11", "1-12", "1-13", "1-14", "1-15", "1-16", "1-17", "1-18", "1-19", "1-191", "1-192", "1-193", "1-194",
                        "1-195", "1-196", "1-197", "1-198", "1-199", "1-1991", "1-1992", "1-1993", "1-1994", "1-1995", "1-1996", "1-1997",
                        "1-1998", "1-1999", "1-19991", "1-19992", "1-19993", "1-19994", "1-19995" }.Select(s => "1-ABC_Puzzles/" + s).ToArray();
                    break;
                case 1: scenes = new[] { "1-Cat", "2-Turkey", "3-Donkey", "4-Goat" }.Select(s => "2-Animal_Farm/" + s).ToArray(); break;
                case 2: scenes = new[] { "1-Fruits", "2-Animals", "3-Shapes", "4-Toys" }.Select(s => "4-First_Words/" + s).ToArray(); break;
                default: scenes = new[] { "1-FireTruck", "2-IcecreamTruck", "3-Truckter", "4-GarbageTruck" }.Select(s => "3-Truck_Puzzles/" + s).ToArray(); break;
            }
            return string.Join("\n", scenes.Select(s => "Assets/Scenes/AlvoDex/" + s + ".unity")) + "\n";
        }
    }
}
