/*
 * Request contracts for account, status and company lookups and for SMS and device data. Each one
 * derives from MellatecRequest, so the shared request members travel with it. Under the
 * data-contract rules, only the [DataMember] properties of these [DataContract] classes are
 * serialized; SmsInfo is the one type here without attributes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mellatec.Api.Request.Admin
{
    [DataContract]
    public class SetAdminUserLanguageRequest : MellatecRequest
    {
        /// <summary>
        /// A single string holds the language to switch to, separate from the inherited Language
        /// member.
        /// </summary>
        [DataMember]
        public string SetLanguage { get; set; }
    }

    /// <summary>
    /// Declares no members of its own, so only the inherited request members are sent;
    /// GetCompanyRequest below is built the same way.
    /// </summary>
    [DataContract]
    public class GetStatusRequest : MellatecRequest
    {
    }

    [DataContract]
    public class GetCompanyRequest : MellatecRequest
    {
    }

    [DataContract]
    public class GetUserRequest : MellatecRequest
    {
        /// <summary>
        /// GetUserResponse answers this request with IsExist, UserId and NativeName.
        /// </summary>
        [DataMember]
        public string UserName { get; set; }
    }

    /// <summary>
    /// Carries a batch in Infos and also single-message fields at the top level; SmsInfo repeats
    /// SendNumber, SendDate and Content for each entry.
    /// </summary>
    [DataContract]
    public class SmsRequest : MellatecRequest
    {
        [DataMember]
        public List<SmsInfo> Infos { get; set; }

        [DataMember]
        public string SendNumber { get; set; }

        /// <summary>
        /// DateTime is a value type, so a SendDate that is never set is DateTime.MinValue, not
        /// null.
        /// </summary>
        [DataMember]
        public DateTime SendDate { get; set; }

        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public long UserId { get; set; }
    }

    /// <summary>
    /// Has no [DataContract], so a data-contract serializer treats it as a plain type and writes
    /// all of its public read/write properties.
    /// </summary>
    public class SmsInfo
    {
        public string SendNumber { get; set; }
        public DateTime SendDate { get; set; }
        public string Content { get; set; }
    }

    /// <summary>
    /// Names a device by ICCID and IMSI; SmsDevExistResponse answers with IsExist plus the SCode
    /// and SIMNum that ImportDevInfoRequest also carries.
    /// </summary>
    [DataContract]
    public class SmsDevExistRequest : MellatecRequest
    {
        [DataMember]
        public string ICCID { get; set; }

        [DataMember]
        public string IMSI { get; set; }
    }

    [DataContract]
    public class ImportSmsRequest : MellatecRequest
    {
        [DataMember]
        public string ICCID { get; set; }

        [DataMember]
        public string IMSI { get; set; }

        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public string SendNumber { get; set; }

        [DataMember]
        public DateTime SendDate { get; set; }

        /// <summary>
        /// Together with ICCID and IMSI, this repeats the device keys, so each imported message
        /// carries its device identity.
        /// </summary>
        [DataMember]
        public string SCode { get; set; }
    }

    [DataContract]
    public class ImportDevInfoRequest : MellatecRequest
    {
        [DataMember]
        public string ICCID { get; set; }

        [DataMember]
        public string IMSI { get; set; }

        [DataMember]
        public string SCode { get; set; }

        [DataMember]
        public string SIMNum { get; set; }
    }
}
