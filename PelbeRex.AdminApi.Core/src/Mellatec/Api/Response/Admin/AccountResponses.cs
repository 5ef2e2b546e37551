/*
 * Response contracts for the account and lookup requests: warehouses, dictionary entries, status
 * and company lists, user lookup, and SMS and device results. Each derives from MellatecResponse.
 * The SMS and import responses carry only a bool Success.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Mellatec.Api.Domain;

namespace Mellatec.Api.Response.Admin
{
    [DataContract]
    public class AdminUserWarehouseResponse : MellatecResponse
    {
        [DataMember]
        public List<Warehouse> WarehouseList { get; set; }
    }

    [DataContract]
    public class BasicDictionaryResponse : MellatecResponse
    {
        [DataMember]
        public List<BasicDictionaryInfo> BasicDictionaryList { get; set; }
    }

    /// <summary>
    /// A [DataContract] of its own, so only these five [DataMember] properties are written.
    /// </summary>
    [DataContract]
    public class BasicDictionaryInfo
    {
        /// <summary>
        /// DicValue is a byte, from 0 to 255; DicValueObject holds text beside it.
        /// </summary>
        [DataMember]
        public byte DicValue { get; set; }

        [DataMember]
        public string DicName { get; set; }

        [DataMember]
        public string DicValueObject { get; set; }

        [DataMember]
        public string Desc { get; set; }

        [DataMember]
        public string ImageUrl { get; set; }
    }

    [DataContract]
    public class GetStatusResponse : MellatecResponse
    {
        /// <summary>
        /// The type is written in full because, inside this Admin namespace, a shorter Admin.Status
        /// would be looked up in Mellatec.Api.Response.Admin.
        /// </summary>
        [DataMember]
        public List<Mellatec.Api.Domain.Admin.Status> StatusList { get; set; }
    }

    [DataContract]
    public class GetCompanyResponse : MellatecResponse
    {
        [DataMember]
        public List<Mellatec.Api.Domain.Admin.Company> CompanyList { get; set; }
    }

    /// <summary>
    /// Answers GetUserRequest, which sends only UserName.
    /// </summary>
    [DataContract]
    public class GetUserResponse : MellatecResponse
    {
        [DataMember]
        public bool IsExist { get; set; }

        /// <summary>
        /// A long cannot be null, so the result carries IsExist beside UserId.
        /// </summary>
        [DataMember]
        public long UserId { get; set; }

        [DataMember]
        public string NativeName { get; set; }
    }

    /// <summary>
    /// This response and ImportSmsResponse and ImportDevInfoResponse below each hold only a bool
    /// Success, which defaults to false.
    /// </summary>
    [DataContract]
    public class SmsResponse : MellatecResponse
    {
        [DataMember]
        public bool Success { get; set; }
    }

    /// <summary>
    /// Answers SmsDevExistRequest; SCode and SIMNum match the members that ImportDevInfoRequest
    /// carries.
    /// </summary>
    [DataContract]
    public class SmsDevExistResponse : MellatecResponse
    {
        [DataMember]
        public bool IsExist { get; set; }

        [DataMember]
        public string SCode { get; set; }

        [DataMember]
        public string SIMNum { get; set; }
    }

    [DataContract]
    public class ImportSmsResponse : MellatecResponse
    {
        [DataMember]
        public bool Success { get; set; }
    }

    [DataContract]
    public class ImportDevInfoResponse : MellatecResponse
    {
        [DataMember]
        public bool Success { get; set; }
    }
}
