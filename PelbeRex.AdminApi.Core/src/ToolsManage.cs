/*
 * Handles the computer checks and logins of a client tool against the passport database, and
 * records the IP addresses the tool reports. CheckComputer builds raw SQL text and runs it through
 * DB.GetData. Login and Upload work through a PassportEntities context. Login decides an outcome
 * from account state, password and the set of computers registered to the user, and writes a
 * login-history row on every path after the user is found. Login and Upload both pass the open
 * context to UploadIp, which only queues new rows, so each caller must call SaveChanges itself.
 */
using System;
using System.Linq;
using Mellatec.Api.Request.Tools;
using Mellatec.Api.Response.Tools;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.Data.SqlClient;
using System.Data;
using Mellatec.Utilities.Helpers;

namespace PelbeRex.AdminApi.Core
{
    public class ToolsManage
    {
        /// <summary>
        /// Looks up a registered computer by exact name and a MAC address that contains the given
        /// text. DHID and CPUID narrow the match only when they are non-empty. When no row matches,
        /// the response keeps its default IDs. When several rows match, the first returned is used.
        /// </summary>
        public static CheckComputerResponse CheckComputer(CheckComputerRequest request)
        {
            CheckComputerResponse response = new CheckComputerResponse();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.AppendFormat("SELECT ID,USERID FROM [SSO].[User2Computer] WHERE [ComputerName] = '{0}' AND [MacAddress] LIKE '%{1}%'",
                EscapeSql(request.ComputerName), EscapeLike(request.MacAddress));
            if (!string.IsNullOrEmpty(request.DHID))
            {
                sql.AppendFormat(" AND DHID = '{0}'", EscapeSql(request.DHID));
            }
            if (!string.IsNullOrEmpty(request.CPUID))
            {
                sql.AppendFormat(" AND CPUID ='{0}'", EscapeSql(request.CPUID));
            }
            DataTable data = DB.GetData(sql.ToString(), DB.DataBase.PassPort);
            if (data.Rows.Count > 0)
            {
                response.ComputerID = DataTypeHelper.GetGuid(data.Rows[0][0]);
                response.UserID = DataTypeHelper.GetLongNull(data.Rows[0][1]).Value;
            }
            return response;
        }

        /// <summary>
        /// Checks are ordered: account status first, then password, then deletion state, then the
        /// computer binding. A locked or inactive account therefore never reaches the password
        /// comparison or its counters, while a deleted account with a wrong password still counts
        /// the error.
        /// </summary>
        public static ToolsLoginResponse Login(ToolsLoginRequest request)
        {
            ToolsLoginResponse response = new ToolsLoginResponse();
            using (PassportEntities db = new PassportEntities())
            {
                User user = db.Users.FirstOrDefault(o => o.LoginName.ToLower() == request.LoginName.ToLower());
                if (user == null)
                {
                    response.ErrMsg = "用户不存在。";
                    return response;
                }

                var userLoginHistory = new User2LoginInfoCollection();
                userLoginHistory.ID = Guid.NewGuid();
                userLoginHistory.UserID = user.UserID;
                // First() throws on an empty sequence, so the request must carry at least one IP
                // before any outcome is reached.
                userLoginHistory.IPAddress = request.Ips.First();
                userLoginHistory.OperationTime = DateTime.Now;

                var errMsgs = string.Empty;
                switch (user.UserStatusId)
                {
                    case (byte)UserStatus.Inactive:
                        errMsgs = "帐号还没激活，不允许登录。";
                        break;
                    case (byte)UserStatus.Disbaled:
                        errMsgs = "帐号被禁用，不允许登录。";
                        break;
                    case (byte)UserStatus.Locked:
                        errMsgs = "密码错误次数超过 5 次，请联系管理员解锁";
                        break;
                    default:
                        break;
                }
                if (!string.IsNullOrEmpty(errMsgs))
                {
                    userLoginHistory.LoginStatus = 2;
                    userLoginHistory.Remark = string.Format("安全工具登陆失败：{0}", errMsgs);
                    db.User2LoginInfoCollection.AddObject(userLoginHistory);
                    db.SaveChanges();
                    response.ErrMsg = errMsgs;
                    return response;
                }

                // A wrong password increments both the lifetime and the current counters. Starting
                // from 4 current errors, this attempt makes 5, which is greater than 4, so the
                // account is locked. The next call then stops at the Locked case in the status
                // switch.
                if (user.SimplePassword != request.Password)
                {
                    user.PasswordErrorTotalTimes = (user.PasswordErrorTotalTimes ?? 0) + 1;
                    user.PasswordErrorTimes = (user.PasswordErrorTimes ?? 0) + 1;
                    if ((user.PasswordErrorTimes ?? 0) > 4)
                    {
                        user.UserStatusId = (byte)UserStatus.Locked;
                    }
                    userLoginHistory.LoginStatus = 2;
                    userLoginHistory.Remark = "安全工具登陆失败：密码输入错误";
                    db.User2LoginInfoCollection.AddObject(userLoginHistory);
                    db.SaveChanges();
                    response.ErrMsg = "账号/密码输入错误。";
                    return response;
                }

                if (user.DeletionStateCode != (int)DeleteState.UnDelete)
                {
                    userLoginHistory.LoginStatus = 2;
                    userLoginHistory.Remark = "安全工具登陆失败：帐号已经删除，不允许登录。";
                    db.User2LoginInfoCollection.AddObject(userLoginHistory);
                    db.SaveChanges();
                    response.ErrMsg = "帐号已经失效，不允许登录。";
                    return response;
                }

                // This reset is not saved here; it is persisted by whichever SaveChanges runs in
                // the branch below.
                user.PasswordErrorTimes = 0;
                var computers = db.User2Computer.Where(p => p.UserID == user.UserID).ToList();
                // A user with no registered computers gets this one registered as enabled. Each
                // reported IP is recorded against it, and the new IDs are returned as a successful
                // login.
                if (computers.Count == 0)
                {
                    userLoginHistory.LoginStatus = 1;
                    userLoginHistory.Remark = "安全工具登陆成功。";
                    db.User2LoginInfoCollection.AddObject(userLoginHistory);

                    var record = new User2Computer();
                    record.ID = System.Guid.NewGuid();
                    record.UserID = user.UserID;
                    record.ComputerName = request.ComputerName;
                    record.MacAddress = request.MacAddress;
                    record.DHID = request.DHID;
                    record.CPUID = request.CPUID;
                    record.IsEnabled = true;
                    record.CreateOn = DateTime.Now;
                    db.User2Computer.AddObject(record);
                    foreach (var ip in request.Ips)
                    {
                        UploadIp(db, user.UserID, ip, record.ID);
                    }
                    db.SaveChanges();
                    response.ComputerID = record.ID;
                    response.UserID = user.UserID;
                    return response;
                }

                // A computer matches only if all four identifiers are equal, so a changed MAC,
                // DHID or CPUID counts as a different machine.
                var computer = computers.FirstOrDefault(p => p.ComputerName == request.ComputerName && p.MacAddress == request.MacAddress && p.DHID == request.DHID && p.CPUID == request.CPUID);
                // An unknown machine for a user who already has computers is stored disabled and
                // refused. The history still records LoginStatus 1 with an unauthorized-computer
                // remark.
                if (computer == null)
                {
                    userLoginHistory.LoginStatus = 1;
                    userLoginHistory.Remark = "安全工具登陆成功。非授权电脑。";
                    db.User2LoginInfoCollection.AddObject(userLoginHistory);

                    var record = new User2Computer();
                    record.ID = System.Guid.NewGuid();
                    record.UserID = user.UserID;
                    record.ComputerName = request.ComputerName;
                    record.MacAddress = request.MacAddress;
                    record.DHID = request.DHID;
                    record.CPUID = request.CPUID;
                    record.IsEnabled = false;
                    record.CreateOn = DateTime.Now;
                    db.User2Computer.AddObject(record);
                    db.SaveChanges();
                    response.ErrMsg = "非授权电脑登陆。请联系IT确认。";
                    return response;
                }

                // A matched and enabled computer is the only path besides first registration that
                // returns IDs. Any other match falls through to the refusal below without
                // recording IPs.
                if (computer.IsEnabled == true)
                {
                    userLoginHistory.LoginStatus = 1;
                    userLoginHistory.Remark = "安全工具登陆成功。";
                    db.User2LoginInfoCollection.AddObject(userLoginHistory);
                    foreach (var ip in request.Ips)
                    {
                        UploadIp(db, user.UserID, ip, computer.ID);
                    }
                    db.SaveChanges();
                    response.ComputerID = computer.ID;
                    response.UserID = user.UserID;
                    return response;
                }

                userLoginHistory.LoginStatus = 1;
                userLoginHistory.Remark = "安全工具登陆成功。非授权电脑。";
                db.User2LoginInfoCollection.AddObject(userLoginHistory);
                db.SaveChanges();
                response.ErrMsg = "非授权电脑登陆。请联系IT确认。";
                return response;
            }
        }

        /// <summary>
        /// Records one IP only after confirming that the computer ID belongs to the given user.
        /// Otherwise it returns an error message and writes nothing.
        /// </summary>
        public static UploadInfoResponse Upload(UploadInfoRequest request)
        {
            UploadInfoResponse response = new UploadInfoResponse();

            using (PassportEntities db = new PassportEntities())
            {
                var computer = db.User2Computer.FirstOrDefault(p => p.ID == request.ComputerID && p.UserID == request.UserId);
                if (computer == null)
                {
                    response.ErrMsg = "上报数据失败。不存在的ComputerID";
                    return response;
                }
                UploadIp(db, request.UserId, request.IP, request.ComputerID);
                db.SaveChanges();
            }

            return response;
        }

        /// <summary>
        /// Stores the IP in the MacAddress column, at most once per user, by checking rows already
        /// in the database. An existing row keeps its original ComputerID. New rows are only added
        /// to the context and are written when the caller saves.
        /// </summary>
        private static void UploadIp(PassportEntities db, long userId, string ip, Guid computerID)
        {
            var ipRecord = db.User2MacAddress.FirstOrDefault(p => p.UserID == userId && p.MacAddress == ip);
            if (ipRecord == null)
            {
                ipRecord = new User2MacAddress();
                ipRecord.ID = Guid.NewGuid();
                ipRecord.UserID = (int)userId;
                ipRecord.MacAddress = ip;
                ipRecord.CreatedOn = DateTime.Now;
                ipRecord.ComputerID = computerID;
                db.User2MacAddress.AddObject(ipRecord);
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal. For example,
        /// O'Brien becomes O''Brien. Null passes through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string EscapeLike(string value)
        {
            if (value == null)
            {
                return null;
            }
            // After quote doubling, LIKE wildcards are wrapped in brackets so they match
            // literally, for example a_b% becomes a[_]b[%]. The bracket itself is replaced first
            // so the brackets added by the later replacements are not escaped again.
            return EscapeSql(value).Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
        }
    }
}
