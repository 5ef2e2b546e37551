/*
 * Runs the program's Web API configuration in memory against a throwaway SQLite database per host,
 * and gives tests helpers to seed rows, open a signed session and call endpoints. The constructor
 * points the static DB connection string and the DataDirectory setting at a new file built from
 * the shipped schema. As a result, the static Execute and Scalar helpers act on the database of
 * the most recently created host, and test parallelisation is switched off for the assembly
 * because of this shared static state. Requests go through an HttpClient bound directly to an
 * HttpServer, with HttpContext.Current set before each one. Every reply body, error replies
 * included, is deserialised into the type the test asks for.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http;
using Mellatec.Data.SqlClient;
using Mellatec.Portal.ApiClient.Helpers;
using Newtonsoft.Json;
using PelbeRex.AdminApi.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelbeRex.AdminApi.Tests
{
    /// <summary>
    /// The program's own Web API configuration and services, in memory, on a new database made
    /// from the shipped schema.
    /// </summary>
    public class TestHost : IDisposable
    {
        /// <summary>
        /// Part of the string every sign is computed over, and sent as the language field.
        /// </summary>
        public const string Language = "CN";
        /// <summary>
        /// FindRoot climbs from the test binaries' folder to the folder holding the solution file;
        /// the Web.config folder, the schema and the data scripts are all found from it.
        /// </summary>
        public static readonly string Root = FindRoot();
        private readonly HttpServer server;

        /// <summary>
        /// Mono's System.Web as if hosted in the web application's folder, so that the configuration
        /// read during requests is its Web.config.
        /// </summary>
        static TestHost()
        {
            AppDomain.CurrentDomain.SetData(".appPath", Path.Combine(Root, "PelbeRex.AdminApi.Server") + "/");
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
        }

        public TestHost()
        {
            // A fresh folder per host, named with a GUID, so no two hosts share a database file.
            var directory = Path.Combine(Path.GetTempPath(), "pelberex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            AppDomain.CurrentDomain.SetData("DataDirectory", directory);
            // BinaryGUID=False makes System.Data.SQLite store GUIDs as text, which is why tests
            // compare GUID columns with ToString values.
            DB.ConnectionString = "Data Source=" + Path.Combine(directory, "PelbeRex.db") + ";BinaryGUID=False";
            // The whole schema script runs before the services are registered or any request is
            // made.
            Execute(File.ReadAllText(Path.Combine(Root, "Mellatec.Data.SqlClient", "Database", "schema.sql")));
            WebApiApplication.RegisterServices();
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            // Error details go into response bodies, so a failing endpoint shows its exception in
            // the reply a test reads.
            config.IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always;
            server = new HttpServer(config);
            // The client hands requests straight to the server in memory; no socket is opened, and
            // the base address only gives relative URLs a host.
            Client = new HttpClient(server) { BaseAddress = new Uri("http://localhost/") };
        }

        public HttpClient Client { get; }

        public string AppKey { get; private set; }

        public Guid Session { get; private set; }

        public long UserId { get; private set; }

        /// <summary>
        /// Opens a session for a new user holding the given rights, and an application to sign with.
        /// </summary>
        public TestHost SignIn(params int[] rights)
        {
            // Each call picks a random application key and session. The application and the user
            // both get id 1, so a second SignIn on the same database would insert the same keys
            // again.
            AppKey = Guid.NewGuid().ToString();
            Session = Guid.NewGuid();
            UserId = 1;
            Execute("INSERT INTO Applications (ApplicationId, ApplicationName, UniqueId, Secret) VALUES (1, 'tools', @p0, 'secret')", AppKey);
            // The session GUID fills both SessionId and MobileSessionKey.
            Execute("INSERT INTO Users (UserID, LoginName, NativeName, SessionId, MobileSessionKey) VALUES (1, 'admin', 'Admin', @p0, @p0)", Session.ToString());
            foreach (var right in rights)
            {
                // Each right becomes one User2Rights row for user 1; with no arguments the user
                // holds no rights.
                Execute("INSERT INTO User2Rights (ID, UserID, RightId) VALUES (@p0, 1, @p1)", Guid.NewGuid().ToString(), right);
            }
            return this;
        }

        /// <summary>
        /// Runs a data script of tests/ on the host's database.
        /// </summary>
        public TestHost Load(string dataFile)
        {
            Execute(File.ReadAllText(Path.Combine(Root, "tests", dataFile)));
            return this;
        }

        /// <summary>
        /// The literal "secret" matches the Secret column SignIn stores, so a valid sign depends on
        /// SignIn having run.
        /// </summary>
        public string Sign => SignUtils<Mellatec.Api.MellatecRequest>.Sign(AppKey + Session + Language + "secret");

        /// <summary>
        /// The query string that signs a GET.
        /// </summary>
        public string Query => string.Format("app_key={0}&uniqueid={1}&language={2}&sign={3}", AppKey, Session, Language, Sign);

        /// <summary>
        /// A POST body of the given fields, signed for the host's session.
        /// </summary>
        public static object Signed(TestHost host, object fields)
        {
            // Fields from the caller that share a name with the four credential keys are
            // overwritten.
            var body = Newtonsoft.Json.Linq.JObject.FromObject(fields);
            body["App_Key"] = host.AppKey;
            body["UniqueId"] = host.Session;
            body["Language"] = Language;
            body["Sign"] = host.Sign;
            return body;
        }

        public T Get<T>(string url)
        {
            return Read<T>(Send(new HttpRequestMessage(HttpMethod.Get, url)));
        }

        /// <summary>
        /// A signed POST of the given fields to a controller.
        /// </summary>
        public T Post<T>(string controller, object fields)
        {
            return Send<T>(HttpMethod.Post, "api/" + controller, Signed(this, fields));
        }

        /// <summary>
        /// A POST of the given fields for the host's session, without a sign.
        /// </summary>
        public T PostUnsigned<T>(string controller, object fields)
        {
            // Same credentials minus the sign; the tests expect 403 for such calls.
            var body = (Newtonsoft.Json.Linq.JObject)Signed(this, fields);
            body.Remove("Sign");
            return Send<T>(HttpMethod.Post, "api/" + controller, body);
        }

        public T Send<T>(HttpMethod method, string url, object body)
        {
            var message = new HttpRequestMessage(method, url)
            {
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
            return Read<T>(Send(message));
        }

        public HttpResponseMessage Send(HttpRequestMessage message)
        {
            // Server code built on System.Web reads HttpContext.Current, so one is created per
            // request from the request URL. Relative URLs are joined to the localhost base first.
            HttpContext.Current = new HttpContext(new HttpRequest("", message.RequestUri.IsAbsoluteUri ? message.RequestUri.ToString() : "http://localhost/" + message.RequestUri, ""), new HttpResponse(TextWriter.Null));
            // Blocks until the in-memory server has answered.
            return Client.SendAsync(message).Result;
        }

        public static void Execute(string sql, params object[] values)
        {
            Run(sql, values, command => command.ExecuteNonQuery());
        }

        public static object Scalar(string sql, params object[] values)
        {
            return Run(sql, values, command => command.ExecuteScalar());
        }

        private static object Run(string sql, object[] values, Func<SQLiteCommand, object> run)
        {
            using (var connection = DB.CreateConnection())
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    for (var i = 0; i < values.Length; i++)
                    {
                        command.Parameters.AddWithValue("@p" + i, values[i]);
                    }
                    return run(command);
                }
            }
        }

        private static T Read<T>(HttpResponseMessage response)
        {
            // Reads the body whatever the status code, so error replies land in the same response
            // type and tests can assert ErrCode.
            return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
        }

        private static string FindRoot()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "PelbeRexAdminApi.slnx")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }

        public void Dispose()
        {
            Client.Dispose();
        }
    }
}
