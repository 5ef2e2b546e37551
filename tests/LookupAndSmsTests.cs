/*
 * Exercises the lookup endpoints (statuses, app versions, express companies, users) and the SMS
 * endpoints through an in-memory host. Tests seed rows straight into the host's database and then
 * assert on the deserialised replies or on the stored rows. Each test builds its own TestHost, so
 * its database starts from the schema alone. Rows are inserted only after the host exists, because
 * Execute writes to whichever database the newest host set up, and SignIn must run before any
 * signed call. The SMS write endpoints are tried three ways: with no credentials, with a session
 * but no sign, and signed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Mellatec.Api.Response;
using Mellatec.Api.Response.Admin;
using Xunit;

namespace PelbeRex.AdminApi.Tests
{
    public class LookupAndSmsTests
    {
        /// <summary>
        /// Adds an app with one version row per argument and returns the app id. A trailing '-'
        /// marks a version as not available and is trimmed off the stored version. Each version is
        /// created one day after the previous one, so the last argument is the newest;
        /// AddApp("1.0", "1.1", "1.2-") stores 1.2 as newest but unavailable.
        /// </summary>
        private static Guid AddApp(params string[] versions)
        {
            var app = Guid.NewGuid();
            // DeviceTypeId and UniqueId both take the same random GUID, passed as @p1.
            TestHost.Execute("INSERT INTO Apps (AppId, DeviceTypeId, AppName, AppStoreLink, GoogleMarketLink, UniqueId) VALUES (@p0, @p1, 'pda', 'store', 'market', @p1)", app.ToString(), Guid.NewGuid().ToString());
            for (var i = 0; i < versions.Length; i++)
            {
                TestHost.Execute("INSERT INTO AppVersions (VersionId, AppId, Version, IsAvailable, NewestDescription, CreatedOn, UniqueId) VALUES (@p0, @p1, @p2, @p3, 'notes', @p4, @p0)",
                    Guid.NewGuid().ToString(), app.ToString(), versions[i].TrimEnd('-'), !versions[i].EndsWith("-"), new DateTime(2026, 1, 1).AddDays(i));
            }
            return app;
        }

        [Fact]
        public void GetStatusListsLiveStatusesAfterThePlaceholder()
        {
            using (var host = new TestHost().SignIn())
            {
                // Status 6 is marked deleted, so only status 5 should follow the placeholder
                // entry.
                TestHost.Execute("INSERT INTO InStockStatus (ID, CnName, DeletionStateCode) VALUES (5, '已入库', 0), (6, '作废', 1)");
                var response = host.Post<GetStatusResponse>("GetStatus", new { });
                // The placeholder with id 100 comes first, ahead of any database row.
                Assert.Equal(new[] { "100 请选择", "5 已入库" }, response.StatusList.Select(s => s.StatusId + " " + s.StatusName));
            }
        }

        [Fact]
        public void GetAppVersionGivesTheNewestAvailableVersion()
        {
            using (var host = new TestHost())
            {
                // 1.2 is newest but unavailable, so 1.1 is the expected answer.
                var app = AddApp("1.0", "1.1", "1.2-");
                var version = host.Get<VersionGetResponse>("api/GetAppVersion/" + app).Version;
                Assert.Equal("1.1", version.NewestVersion);
                Assert.Equal("store", version.AppStoreLink);
                Assert.Equal("market", version.GoogleMarketLink);
                Assert.Equal("notes", version.NewestDescription);
            }
        }

        [Fact]
        public void GetAppVersionFailsWithoutAVersionOrForAnUnknownApp()
        {
            using (var host = new TestHost())
            {
                // Passes the id as a query string rather than a route segment; the app's only
                // version is unavailable.
                var none = host.Get<VersionGetResponse>("api/GetAppVersion?id=" + AddApp("2.0-"));
                Assert.Equal("500.15.2", none.ErrCode);
                Assert.Equal("安卓没有设置版本号。", none.ErrMsg);
                // An unknown app gives the same error code and differs only in its message.
                var unknown = host.Get<VersionGetResponse>("api/GetAppVersion/" + Guid.NewGuid());
                Assert.Equal("500.15.2", unknown.ErrCode);
                Assert.StartsWith("app_id不存在。", unknown.ErrMsg);
            }
        }

        [Fact]
        public void GetCompanyListsExpressCompaniesWithPinyin()
        {
            using (var host = new TestHost().SignIn(25))
            {
                // Company 3 is deleted and company 4 has only type 2, so just companies 1 and 2,
                // both of type 1, are expected.
                TestHost.Execute("INSERT INTO Companies (CompanyId, CnName, DeletionStateCode) VALUES (1, '顺丰速运', 0), (2, 'EMS邮政', 0), (3, '中通', 1), (4, '仓库', 0)");
                TestHost.Execute("INSERT INTO Company2CompanyTypes (CompanyId, TypeId) VALUES (1, 1), (2, 1), (3, 1), (4, 2)");
                // The test sorts by id itself, so the reply's own order is not asserted.
                var companies = host.Post<GetCompanyResponse>("GetCompany", new { }).CompanyList.OrderBy(c => c.CompanyId);
                // Each entry is id, full pinyin, initials and first letter. Latin letters in a
                // name, as in EMS, carry into all three forms unchanged.
                Assert.Equal(new[] { "1 SHUNFENGSUYUN SFSY S", "2 EMSYOUZHENG EMSYZ E" }, companies.Select(c => c.CompanyId + " " + c.AllPinYin + " " + c.FirstPinYin + " " + c.OnePinYin));
            }
        }

        [Fact]
        public void GetUserFindsALiveUserByName()
        {
            using (var host = new TestHost().SignIn())
            {
                // Sent through Send with no app key, session or sign, so the lookup answers
                // unsigned. The name matches the user SignIn created.
                var found = host.Send<GetUserResponse>(HttpMethod.Post, "api/GetUser", new { UserName = "admin" });
                Assert.True(found.IsExist);
                Assert.Equal("Admin", found.NativeName);
                Assert.False(host.Send<GetUserResponse>(HttpMethod.Post, "api/GetUser", new { UserName = "nobody" }).IsExist);
            }
        }

        [Fact]
        public void SmsStoresEachMessage()
        {
            using (var host = new TestHost().SignIn())
            {
                var infos = new List<object> { new { SendNumber = "10086", SendDate = new DateTime(2026, 3, 1), Content = "first" } };
                // No credentials at all gives 401; a session without a sign gives 403.
                Assert.Equal("401", host.Send<SmsResponse>(HttpMethod.Post, "api/Sms", new { Infos = infos, UserId = 7 }).ErrCode);
                Assert.Equal("403", host.PostUnsigned<SmsResponse>("Sms", new { Infos = infos, UserId = 7 }).ErrCode);
                // The top-level SendNumber, SendDate and Content form a second message beside the
                // one in Infos.
                var response = host.Post<SmsResponse>("Sms", new { Infos = infos, SendNumber = "10010", SendDate = new DateTime(2026, 3, 2), Content = "second", UserId = 7 });
                Assert.True(response.Success);
                // SQLite returns COUNT as a long, hence 2L. Two rows under user 7 show that each
                // message became a row.
                Assert.Equal(2L, TestHost.Scalar("SELECT COUNT(*) FROM SmsRecords WHERE UserId = 7 AND SendNumber IN ('10086', '10010')"));
            }
        }

        [Fact]
        public void SmsDevExistFindsADeviceByIccidOrImsi()
        {
            // No SignIn here: the device lookup is called unsigned.
            using (var host = new TestHost())
            {
                TestHost.Execute("INSERT INTO SmsDevInfos (ICCID, IMSI, SCode, SIMNum, CreatedOn, ModifiedOn) VALUES ('8986001', '460001', 'S1', '13800', '2026-01-01', '2026-01-01')");
                var byIccid = host.Send<SmsDevExistResponse>(HttpMethod.Post, "api/SmsDevExist", new { ICCID = "8986001" });
                Assert.True(byIccid.IsExist);
                Assert.Equal("13800", byIccid.SIMNum);
                // ICCID "x" matches nothing, so the IMSI alone finds the device; with neither
                // matching, IsExist is false.
                Assert.True(host.Send<SmsDevExistResponse>(HttpMethod.Post, "api/SmsDevExist", new { ICCID = "x", IMSI = "460001" }).IsExist);
                Assert.False(host.Send<SmsDevExistResponse>(HttpMethod.Post, "api/SmsDevExist", new { ICCID = "x", IMSI = "y" }).IsExist);
            }
        }

        [Fact]
        public void ImportSmsStoresTheCardCheckMessage()
        {
            using (var host = new TestHost().SignIn())
            {
                // The refused attempts carry the content "forged"; only the signed call's "check"
                // should reach the stored row.
                Assert.Equal("401", host.Send<ImportSmsResponse>(HttpMethod.Post, "api/ImportSms", new { ICCID = "8986001", Content = "forged", SCode = "S1" }).ErrCode);
                Assert.Equal("403", host.PostUnsigned<ImportSmsResponse>("ImportSms", new { ICCID = "8986001", Content = "forged", SCode = "S1" }).ErrCode);
                var response = host.Post<ImportSmsResponse>("ImportSms", new { ICCID = "8986001", IMSI = "460001", Content = "check", SendNumber = "10086", SendDate = new DateTime(2026, 3, 1), SCode = "S1" });
                Assert.True(response.Success);
                Assert.Equal("check", TestHost.Scalar("SELECT Content FROM SmsRecords WHERE ICCID = '8986001' AND SCode = 'S1'"));
            }
        }

        [Fact]
        public void ImportDevInfoRegistersAndUpdatesTheDevice()
        {
            using (var host = new TestHost().SignIn())
            {
                // The first call registers the device under ICCID 8986001; the second, with the
                // same ICCID, replaces its IMSI, SCode and SIMNum.
                host.Post<ImportDevInfoResponse>("ImportDevInfo", new { ICCID = "8986001", IMSI = "460001", SCode = "S1", SIMNum = "13800" });
                var response = host.Post<ImportDevInfoResponse>("ImportDevInfo", new { ICCID = "8986001", IMSI = "460002", SCode = "S2", SIMNum = "13900" });
                Assert.True(response.Success);
                Assert.Equal("401", host.Send<ImportDevInfoResponse>(HttpMethod.Post, "api/ImportDevInfo", new { ICCID = "8986001", IMSI = "1", SCode = "S3", SIMNum = "1" }).ErrCode);
                Assert.Equal("403", host.PostUnsigned<ImportDevInfoResponse>("ImportDevInfo", new { ICCID = "8986001", IMSI = "1", SCode = "S3", SIMNum = "1" }).ErrCode);
                // In SQLite, || concatenates. The row keeps the second call's values, so neither
                // refused call with S3 changed it.
                Assert.Equal("460002 S2 13900", TestHost.Scalar("SELECT IMSI || ' ' || SCode || ' ' || SIMNum FROM SmsDevInfos WHERE ICCID = '8986001'"));
            }
        }
    }
}
