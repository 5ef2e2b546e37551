/*
 * Serves as the abstract base for the transfer-order Web API controllers, requiring authorization
 * through the class-level filter. The manager properties build a new object on every read from the
 * signed-in identity of the current request, so they work only while a request is being handled. L
 * picks a localized text from a message format by language code. BaseDeal checks the request's
 * sign before running the job a derived controller passes in. The hidden Get overloads do no work
 * unless a subclass overrides them.
 */
using PelbeRex.AdminApi.Core;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using Mellatec;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Server.Services.Contracts;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers.Transfer
{
    /// <summary>
    ///     调拨单
    /// </summary>
    [WebApiAuthFilter]
    public abstract class TransferBaseController<TSource, TResult> : MellatecApiController where TSource : MellatecRequest
                                                                              where TResult : MellatecResponse, new()
    {
        /// <summary>
        /// Read afresh on every access in server local time, so two reads within one request can
        /// differ.
        /// </summary>
        protected DateTime tempDate => DateTime.Now;
        
        /// <summary>
        /// Only valid inside a request, where HttpContext.Current is set. The cast throws if the
        /// signed-in identity is not a MellatecIdentity.
        /// </summary>
        protected static MellatecIdentity identity => (MellatecIdentity)HttpContext.Current.User.Identity;

        /// <summary>
        /// Nothing is cached, so each read returns a separate instance.
        /// </summary>
        protected AdminManage adminManage => new AdminManage();

        /// <summary>
        /// Reads the identity's Employee and the device each time, so it can be used only inside a
        /// request.
        /// </summary>
        protected TransferManage transferManage =>
            new TransferManage(identity.Employee, GetDevice);

        /// <summary>
        /// Also passes the identity's Rights, unlike the transfer manager.
        /// </summary>
        protected LoadCarManage loadCarManage =>
            new LoadCarManage(identity.Employee, GetDevice, identity.Rights);
        


        /// <summary>
        /// Because this static field sits in a generic class, each closed pairing of TSource and
        /// TResult loads its own copy, once, when that type is first initialized.
        /// </summary>
        private static List<MessageFormat> _formats =
            Kernel.GetService<IMessageFormatService>().GetMessageFormats();
        [NonAction]
        protected static string L(MessageFormat format, string language)
        {
            if (format == null)
                return string.Empty;

            // language must not be null. Matching ignores case, so "th" becomes "TH" and returns
            // ThFormat.
            switch (language.ToUpper())
            {
                case "CN":
                    return format.CnFormat;
                case "TH":
                    return format.ThFormat;
                case "KH":
                    return format.KhFormat;
                case "VN":
                    return format.VnFormat;
                case "ID":
                    return format.IdFormat;
                case "PE":
                    return format.PEFormat;
                // Any unlisted code, such as "EN" or "FR", falls back to the English format.
                default:
                    return format.EnFormat;
            }
        }
        /// <summary>
        /// Checks the request's sign and runs the job; an exception becomes the error response.
        /// </summary>
        protected TResult BaseDeal(TSource req, Func<TResult> func)
        {
            try
            {
                // The sign check comes first, so if it throws, control jumps to the catch and func
                // never runs.
                new SignUtils<TSource>(req).VerificationReq(req.Sign);
                return func();
            }
            catch (Exception ex)
            {
                // Whether the sign check or the job throws, the caller gets a TResult built from
                // the exception instead of an unhandled error.
                return ex.FollowException<TResult>();
            }
        }

        /// <summary>
        ///     无参的查询接口数据方法 [已弃用]
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public virtual TResult Get(string apiName, string app_key, string language, string sign, string uniqueid)
        {
            // Subclasses override this to serve the query; the base version returns the type's
            // default.
            return default(TResult);
        }

        /// <summary>
        ///     用于传一个参数的查询接口数据方法 [已弃用]
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public virtual TResult Get(string apiName, string app_key, string language, string sign, string uniqueid, string FirstParamString)
        {
            return default(TResult);
        }

        /// <summary>
        ///     用于传两个参数的查询接口数据方法 [已弃用]
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public virtual TResult Get(string apiName, string app_key, string language, string sign, string uniqueid, string FirstParamString,
            string SencondParamString)
        {
            return default(TResult);
        }

        /// <summary>
        ///     用于分页并传一个参数的查询接口数据方法 [已弃用]
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public virtual TResult Get(string apiName, string app_key, string language, string sign, string uniqueid, string PageSize, string PageIndex,string ParamString)
        {
            return default(TResult);
        }

        /// <summary>
        ///     用于分页并按日期范围的查询接口数据方法 [已弃用]
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public virtual TResult Get(string apiName, string app_key, string language, string sign, string uniqueid, string PageSize, string PageIndex, string startDate,
            string endDate)
        {
            return default(TResult);
        }

    }
}
