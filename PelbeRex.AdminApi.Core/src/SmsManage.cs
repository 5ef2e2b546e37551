/*
 * Looks up users in the passport database and stores received SMS and SIM-card device data in the
 * ERP database. Each method opens its own context and saves once before returning. ImportDevInfo
 * writes the device rows that IsExist later reads, keyed on ICCID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.Data.SqlClient;

namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// Received SMS and the SIM cards and terminals that send them.
    /// </summary>
    public class SmsManage
    {
        /// <summary>
        /// Only users that are not deleted count. With no match, the response keeps its default
        /// values.
        /// </summary>
        public GetUserResponse UserIsExist(string userName)
        {
            GetUserResponse response = new GetUserResponse();
            using (PassportEntities db = new PassportEntities())
            {
                User user = db.Users.FirstOrDefault(o => o.LoginName == userName && o.DeletionStateCode == (int)DeleteState.UnDelete);
                if (user != null)
                {
                    response.IsExist = true;
                    response.UserId = user.UserID;
                    response.NativeName = user.NativeName;
                }
            }
            return response;
        }

        public SmsResponse SaveSmsInfo(List<SmsInfo> infos, string sendNumber, DateTime sendDate, string content, long userId)
        {
            // A non-null infos is the caller's own list, so the single message built from content
            // is appended to it.
            List<SmsInfo> list = infos ?? new List<SmsInfo>();
            if (!string.IsNullOrEmpty(content))
            {
                list.Add(new SmsInfo { SendNumber = sendNumber, SendDate = sendDate, Content = content });
            }
            using (ErpEntities db = new ErpEntities())
            {
                foreach (SmsInfo info in list)
                {
                    db.SmsRecords.AddObject(new SmsRecord { Id = Guid.NewGuid(), SendNumber = info.SendNumber, SendDate = info.SendDate, Content = info.Content, UserId = userId, CreatedOn = DateTime.Now });
                }
                // All records go in one save. With no infos and empty content, nothing is written,
                // but Success is still true.
                db.SaveChanges();
            }
            return new SmsResponse { Success = true };
        }

        public SmsDevExistResponse IsExist(string iccid, string imsi)
        {
            SmsDevExistResponse response = new SmsDevExistResponse();
            using (ErpEntities db = new ErpEntities())
            {
                // A device matches on ICCID, or on IMSI only when an IMSI is given. When several
                // rows match, the first row is used, whichever key it matched on.
                SmsDevInfo dev = db.SmsDevInfos.FirstOrDefault(o => o.ICCID == iccid || (imsi != null && o.IMSI == imsi));
                if (dev != null)
                {
                    response.IsExist = true;
                    response.SCode = dev.SCode;
                    response.SIMNum = dev.SIMNum;
                }
            }
            return response;
        }

        /// <summary>
        /// Unlike SaveSmsInfo, this stores the SIM identifiers and SCode with the message and
        /// leaves UserId unset.
        /// </summary>
        public ImportSmsResponse ImportSms(string iccid, string imsi, string content, string sendNumber, DateTime sendDate, string sCode)
        {
            using (ErpEntities db = new ErpEntities())
            {
                db.SmsRecords.AddObject(new SmsRecord { Id = Guid.NewGuid(), ICCID = iccid, IMSI = imsi, SCode = sCode, SendNumber = sendNumber, SendDate = sendDate, Content = content, CreatedOn = DateTime.Now });
                db.SaveChanges();
            }
            return new ImportSmsResponse { Success = true };
        }

        public ImportDevInfoResponse ImportDevInfo(string iccid, string imsi, string sCode, string simNum)
        {
            using (ErpEntities db = new ErpEntities())
            {
                // ICCID alone decides between insert and update. A known ICCID has its IMSI, SCode
                // and SIMNum overwritten, while CreatedOn is set only on insert.
                SmsDevInfo dev = db.SmsDevInfos.FirstOrDefault(o => o.ICCID == iccid);
                if (dev == null)
                {
                    dev = new SmsDevInfo { ICCID = iccid, CreatedOn = DateTime.Now };
                    db.SmsDevInfos.AddObject(dev);
                }
                dev.IMSI = imsi;
                dev.SCode = sCode;
                dev.SIMNum = simNum;
                dev.ModifiedOn = DateTime.Now;
                db.SaveChanges();
            }
            return new ImportDevInfoResponse { Success = true };
        }
    }
}
