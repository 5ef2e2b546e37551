/*
 * Drives the account endpoints end to end. Each test opens a signed-in TestHost, seeds or reads
 * tables through raw SQL with TestHost.Execute and Scalar, and checks typed responses against the
 * stored rows. The tests cover tool login with computer registration, computer lookup, address
 * upload, language setting, the prospective customer lifecycle, and refusal by the request
 * pipeline.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Mellatec;
using Mellatec.Api.Response;
using Mellatec.Api.Response.Tools;
using PelbeRex.AdminApi.Core;
using Xunit;

namespace PelbeRex.AdminApi.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// The computer identity is fixed and only the password varies, so repeated logins present
        /// the same computer.
        /// </summary>
        private static object Login(string password)
        {
            return new { LoginName = "ADMIN", Password = password, Ips = new List<string> { "10.0.0.9" }, ComputerName = "pc-1", MacAddress = "AA-BB", DHID = "d1", CPUID = "c1" };
        }

        [Fact]
        public void ToolLoginRegistersTheFirstComputerAndCountsAWrongPassword()
        {
            using (var host = new TestHost().SignIn())
            {
                // There is no WHERE clause, so the test relies on one user row, which the later
                // Scalar reads on Users also assume.
                TestHost.Execute("UPDATE Users SET SimplePassword = 'pw'");
                var wrong = host.Send<ToolsLoginResponse>(HttpMethod.Post, "api/ToolLogin", Login("bad"));
                Assert.Equal("账号/密码输入错误。", wrong.ErrMsg);
                Assert.Equal(1, Convert.ToInt32(TestHost.Scalar("SELECT PasswordErrorTimes FROM Users")));

                // A correct password resets the error count and registers the computer, and its
                // ComputerID matches the enabled User2Computer row.
                var ok = host.Send<ToolsLoginResponse>(HttpMethod.Post, "api/ToolLogin", Login("pw"));
                Assert.Null(ok.ErrMsg);
                Assert.Equal(1L, ok.UserID);
                Assert.Equal(ok.ComputerID, TestHost.Scalar("SELECT ID FROM User2Computer WHERE IsEnabled = 1"));
                // The test expects the address from Ips to be stored in the MacAddress column.
                Assert.Equal(1L, TestHost.Scalar("SELECT COUNT(*) FROM User2MacAddress WHERE MacAddress = '10.0.0.9'"));
                Assert.Equal(2L, TestHost.Scalar("SELECT COUNT(*) FROM User2LoginInfoCollection"));
                Assert.Equal(0, Convert.ToInt32(TestHost.Scalar("SELECT PasswordErrorTimes FROM Users")));

                // A wrong and then a right password: the second login must reuse the registered
                // computer and reset the count to 0 again.
                host.Send<ToolsLoginResponse>(HttpMethod.Post, "api/ToolLogin", Login("bad"));
                Assert.Equal(ok.ComputerID, host.Send<ToolsLoginResponse>(HttpMethod.Post, "api/ToolLogin", Login("pw")).ComputerID);
                Assert.Equal(0, Convert.ToInt32(TestHost.Scalar("SELECT PasswordErrorTimes FROM Users")));
            }
        }

        [Fact]
        public void CheckComputerFindsTheRegisteredComputer()
        {
            using (var host = new TestHost().SignIn())
            {
                var id = Guid.NewGuid();
                // MacAddress holds a semicolon-separated list, and the lookup with "CC-DD" is
                // expected to match its second entry.
                TestHost.Execute("INSERT INTO User2Computer (ID, UserID, ComputerName, MacAddress, DHID, CPUID, IsEnabled, CreateOn) VALUES (@p0, 1, 'pc-1', 'AA-BB;CC-DD', 'd1', 'c1', 1, '2026-01-01')", id.ToString());
                var found = host.Send<CheckComputerResponse>(HttpMethod.Post, "api/CheckComputer", new { ComputerName = "pc-1", MacAddress = "CC-DD", DHID = "d1" });
                Assert.Equal(id, found.ComputerID);
                Assert.Equal(1L, found.UserID);
            }
        }

        [Fact]
        public void UploadInfoRecordsANewAddressOfAKnownComputer()
        {
            using (var host = new TestHost().SignIn())
            {
                var id = Guid.NewGuid();
                TestHost.Execute("INSERT INTO User2Computer (ID, UserID, ComputerName, IsEnabled, CreateOn) VALUES (@p0, 1, 'pc-1', 1, '2026-01-01')", id.ToString());
                // An unregistered ComputerID must give an error. The registered one gets exactly
                // one address row.
                var unknown = host.Send<UploadInfoResponse>(HttpMethod.Post, "api/UploadInfo", new { ComputerID = Guid.NewGuid(), UserId = 1, IP = "10.0.0.7" });
                Assert.NotNull(unknown.ErrMsg);
                var ok = host.Send<UploadInfoResponse>(HttpMethod.Post, "api/UploadInfo", new { ComputerID = id, UserId = 1, IP = "10.0.0.7" });
                Assert.Null(ok.ErrMsg);
                Assert.Equal(1L, TestHost.Scalar("SELECT COUNT(*) FROM User2MacAddress WHERE ComputerID = @p0", id.ToString()));
            }
        }

        [Fact]
        public void SetAdminUserLanguageStoresTheCulture()
        {
            using (var host = new TestHost().SignIn())
            {
                // "EN" is expected to be stored as the culture "en-US", and the session key
                // returned is the host's own session.
                var response = host.Post<UserLoginGetResponse>("SetAdminUserLanguage", new { SetLanguage = "EN" });
                Assert.Null(response.ErrCode);
                Assert.Equal(host.Session.ToString(), response.SessionKey);
                Assert.Equal("en-US", TestHost.Scalar("SELECT CultureInfoName FROM Users"));
            }
        }

        [Fact]
        public void CustomersProspectiveIsCreatedListedChangedAndDeleted()
        {
            using (var host = new TestHost().SignIn())
            {
                // The dictionary row lets the listing show CustomerType 2 by its CnName instead of
                // the number.
                TestHost.Execute("INSERT INTO Base_Dictionary (UniqueId, Type, DataIndex, CnName, EnName) VALUES (@p0, 218, 2, '工厂', 'Factory')", Guid.NewGuid().ToString());
                var created = host.Post<CustomersProspectiveCreateResponse>("CustomersProspective", new { CustomerName = "Acme", Mobile = "0812", CustomerType = 2, WorkingType = "w" });
                Assert.True(created.Success);

                // host.Query carries the session for GET, and "Ac" must find "Acme" by partial
                // name.
                var list = host.Get<CustomersProspectiveListResponse>("api/CustomersProspective?" + host.Query + "&customerName=Ac");
                Assert.Equal(1, list.TotalCount);
                Assert.Equal("工厂", list.CustomerList[0].CustomerType);
                Assert.Equal("Admin", list.CustomerList[0].OperatorName);

                // PUT bodies need TestHost.Signed, while the id of the created row comes from the
                // create response.
                var changed = host.Send<CustomersProspectiveUpdateResponse>(HttpMethod.Put, "api/CustomersProspective", TestHost.Signed(host, new { ID = created.ID, CustomerName = "Acme Ltd", Mobile = "0813", CustomerType = 2 }));
                Assert.True(changed.Success);
                Assert.Equal("Acme Ltd", TestHost.Scalar("SELECT CustomerName FROM CustomersProspectives"));

                // Delete takes the row id from the pcid query parameter, and the table must then
                // be empty.
                var deleted = host.Send<CustomersProspectiveDeleteResponse>(HttpMethod.Delete, "api/CustomersProspective?" + host.Query + "&pcid=" + created.ID, new { });
                Assert.True(deleted.Success);
                Assert.Equal(0L, TestHost.Scalar("SELECT COUNT(*) FROM CustomersProspectives"));
            }
        }

        [Fact]
        public void ThePipelineRefusesUnknownSessionsAndWrongSigns()
        {
            using (var host = new TestHost().SignIn())
            {
                var body = Newtonsoft.Json.Linq.JObject.FromObject(TestHost.Signed(host, new { SetLanguage = "EN" }));
                // A well-signed body with a session that nobody holds must be refused by the auth
                // filter with 401.
                body["UniqueId"] = Guid.NewGuid();
                var unknown = host.Send<MellatecResponse>(HttpMethod.Post, "api/SetAdminUserLanguage", body);
                Assert.Equal("401", unknown.ErrCode);

                body = Newtonsoft.Json.Linq.JObject.FromObject(TestHost.Signed(host, new { SetLanguage = "EN" }));
                // A bad Sign must give 403. The culture stays NULL, showing the refused request
                // changed nothing.
                body["Sign"] = "0";
                var unsigned = host.Send<MellatecResponse>(HttpMethod.Post, "api/SetAdminUserLanguage", body);
                Assert.Equal("403", unsigned.ErrCode);
                Assert.Equal(DBNull.Value, TestHost.Scalar("SELECT CultureInfoName FROM Users"));
            }
        }
    }
}
