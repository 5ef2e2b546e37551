/*
 * Plain request types for checking a computer, logging in and uploading info. None of them derives
 * from MellatecRequest or carries data-contract attributes. ToolsLoginRequest repeats the four
 * machine fields of CheckComputerRequest and adds a login name, a password and a list of IP
 * strings.
 */
using System;
using System.Collections.Generic;

namespace Mellatec.Api.Request.Tools
{
    public class CheckComputerRequest
    {
        public string ComputerName { get; set; }
        public string MacAddress { get; set; }
        public string DHID { get; set; }
        public string CPUID { get; set; }
    }

    public class ToolsLoginRequest
    {
        public string LoginName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// A list of IP strings, while UploadInfoRequest carries a single IP.
        /// </summary>
        public List<string> Ips { get; set; }
        public string ComputerName { get; set; }
        public string MacAddress { get; set; }
        public string DHID { get; set; }
        public string CPUID { get; set; }
    }

    public class UploadInfoRequest
    {
        /// <summary>
        /// Pairs a computer Guid with a long user id.
        /// </summary>
        public Guid ComputerID { get; set; }
        public long UserId { get; set; }
        public string IP { get; set; }
    }
}
