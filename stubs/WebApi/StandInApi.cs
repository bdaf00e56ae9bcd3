// Stand-in for the BelvaRo web API server: answers every posted PostDataObject from data.json,
// signs users in (GARRALIATokens/GenerateToken) and refuses tokens it did not issue.
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace BelvaRo.WebApi
{
    /// <summary>The body of every post the app makes.</summary>
    class PostData
    {
        public string callBackMethod { get; set; }
        public string methodType { get; set; }
        public string @params { get; set; }
        public JsonElement? @object { get; set; }
    }

    /// <summary>A user entry of data.json: the sign-in pair and what ReceiveTokenDTO carries.</summary>
    class StandInUser
    {
        public string CSL { get; set; }
        public string Password { get; set; }
        public string UID { get; set; }
        public string LoginUserName { get; set; }
        public string UserName { get; set; }
        public string UPI { get; set; }
        public string Email { get; set; }
        public string CurrentLoginCountry { get; set; }
        public string CurrentLoginBranch { get; set; }
        public string CurrentLoginBranchName { get; set; }
    }

    /// <summary>data.json: {"secureKey", "loginError", "users": [...], "answers": {"key": value}}.</summary>
    class StandInData
    {
        public string SecureKey { get; set; }
        public string LoginError { get; set; }
        public List<StandInUser> Users { get; set; } = new();
        public Dictionary<string, JsonElement> Answers { get; set; } = new();
    }

    class StandInApi
    {
        static readonly JsonSerializerOptions Options = new() { PropertyNameCaseInsensitive = true };
        static readonly string[] FixedTokens = { "null", "ATLAS YOUR-API-TOKEN" };

        readonly string dataFile;
        readonly ConcurrentDictionary<string, bool> issued = new();
        readonly object gate = new();
        StandInData data;
        DateTime dataStamp;

        public StandInApi(string dataFile)
        {
            this.dataFile = dataFile;
        }

        public async Task Handle(HttpContext context)
        {
            PostData post = null;
            try
            {
                post = await JsonSerializer.DeserializeAsync<PostData>(context.Request.Body, Options);
            }
            catch (JsonException)
            {
            }
            string token = context.Request.Headers["token"];
            var (status, body) = post == null ? (400, "\"The body is not a PostDataObject.\"")
                : Answer(post, token, context.Request.Headers["assertion"]);

            string obj = post?.@object is JsonElement o && o.ValueKind != JsonValueKind.Null ? " object=" + o.GetRawText() : "";
            string line = $"{context.Request.Path} callBackMethod={post?.callBackMethod} methodType={post?.methodType} params={post?.@params}{obj} token={(string.IsNullOrEmpty(token) ? "no" : "yes")} => {status}";
            line = line.Replace('\r', ' ').Replace('\n', ' ');
            Console.WriteLine(line);
            lock (StandInServer.Log)
            {
                StandInServer.Log.Add(line);
            }

            context.Response.StatusCode = status;
            context.Response.ContentType = status == 401 ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
            await context.Response.WriteAsync(body);
        }

        (int, string) Answer(PostData post, string token, string assertion)
        {
            var data = Load();
            string method = Normalize(post.callBackMethod);
            if (method == "garraliatokens/generatetoken")
            {
                return (200, JsonSerializer.Serialize(SignIn(data, assertion)));
            }
            if (!string.IsNullOrEmpty(token) && !FixedTokens.Contains(token) && !issued.ContainsKey(token))
            {
                return (401, "Invalid User.");
            }
            // params are read as the server reads a query string: URL decoded.
            JsonElement answer;
            if ((!string.IsNullOrEmpty(post.@params) && data.Answers.TryGetValue(method + "?" + WebUtility.UrlDecode(post.@params).ToLowerInvariant(), out answer))
                || data.Answers.TryGetValue(method, out answer))
            {
                return (200, answer.GetRawText());
            }
            return (404, JsonSerializer.Serialize("No answer in data.json for " + post.callBackMethod + "?" + post.@params));
        }

        object SignIn(StandInData data, string assertion)
        {
            JsonElement? claims = ReadJwt(assertion, data.SecureKey);
            StandInUser user = claims == null ? null : data.Users.FirstOrDefault(u =>
                string.Equals(u.CSL, Claim(claims.Value, "CSL"), StringComparison.OrdinalIgnoreCase)
                && u.Password == Claim(claims.Value, "password"));
            if (user == null)
            {
                return new { errorMessage = data.LoginError };
            }
            string token = Guid.NewGuid().ToString();
            issued[token] = true;
            return new
            {
                token,
                currentLoginCountry = user.CurrentLoginCountry,
                currentLoginBranch = user.CurrentLoginBranch,
                loginUserName = user.LoginUserName,
                UPI = user.UPI,
                Email = user.Email,
                UID = user.UID,
                currentLoginBranchName = user.CurrentLoginBranchName,
                userName = user.UserName,
                errorMessage = (string)null
            };
        }

        /// <summary>The payload of an HS256 JWT signed with key; null when it is not one.</summary>
        static JsonElement? ReadJwt(string jwt, string key)
        {
            string[] parts = (jwt ?? "").Split('.');
            if (parts.Length != 3 || key == null)
            {
                return null;
            }
            try
            {
                var header = JsonDocument.Parse(Base64Url.DecodeFromChars(parts[0])).RootElement;
                if (Claim(header, "alg") != "HS256")
                {
                    return null;
                }
                byte[] expected = HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]));
                if (!CryptographicOperations.FixedTimeEquals(expected, Base64Url.DecodeFromChars(parts[2])))
                {
                    return null;
                }
                return JsonDocument.Parse(Base64Url.DecodeFromChars(parts[1])).RootElement;
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string Claim(JsonElement payload, string name)
        {
            if (payload.ValueKind != JsonValueKind.Object)
            {
                return null;
            }
            return payload.EnumerateObject()
                .Where(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.Value.ValueKind == JsonValueKind.String)
                .Select(p => p.Value.GetString())
                .FirstOrDefault();
        }

        /// <summary>"/A/B/?x=Y" becomes "a/b?x=y": slashes around the method and case ignored.</summary>
        static string Normalize(string key)
        {
            key = (key ?? "").Trim();
            int q = key.IndexOf('?');
            string method = (q < 0 ? key : key.Substring(0, q)).Trim('/').ToLowerInvariant();
            return q < 0 ? method : method + "?" + key.Substring(q + 1).ToLowerInvariant();
        }

        /// <summary>data.json, read again whenever the file changes; a broken edit keeps the last good copy.</summary>
        StandInData Load()
        {
            lock (gate)
            {
                DateTime stamp = File.GetLastWriteTimeUtc(dataFile);
                if (data == null || stamp != dataStamp)
                {
                    try
                    {
                        var read = JsonSerializer.Deserialize<StandInData>(File.ReadAllText(dataFile), Options);
                        read.Users ??= new();
                        read.Answers = (read.Answers ?? new()).ToDictionary(a => Normalize(a.Key), a => a.Value);
                        data = read;
                        dataStamp = stamp;
                        Console.WriteLine("Read " + dataFile);
                    }
                    catch (Exception e) when (data != null)
                    {
                        Console.WriteLine("Could not read " + dataFile + ", the last good copy is used: " + e.Message);
                    }
                }
                return data;
            }
        }
    }
}
