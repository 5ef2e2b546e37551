/*
 * Lists, creates, updates and deletes prospective-customer rows, and each call opens its own
 * short-lived ErpEntities context. Each public method logs a failure and rethrows it as a
 * MellatecException with a 500.255.x code. Update and delete let their own 404 not-found codes
 * pass through unchanged. Their other inner failure codes, like create's 500.255.9, are rewrapped
 * under the method's general code. The list call filters, counts, pages and maps each row, turning
 * the numeric customer type into a name from dictionary type 218 chosen by language. The contract
 * classes below carry these values to and from the API.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Mellatec.Api;
using Mellatec.Data.SqlClient;

namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// 潜在客户管理类
    /// </summary>
    public class CustomersProspectiveManage
    {
        /// <summary>
        /// 获取潜在客户列表
        /// </summary>
        /// <param name="req">请求参数</param>
        /// <param name="operatorId">操作人ID</param>
        /// <param name="language">语言类型</param>
        /// <returns>潜在客户列表响应</returns>
        public CustomersProspectiveListResponse GetCustomersProspectiveList(CustomersProspectiveListRequest req, long operatorId, string language)
        {
            try
            {
                var response = new CustomersProspectiveListResponse();
                
                using (var db = new ErpEntities())
                {
                    // Filters are added only for a non-empty name and a type above zero, so
                    // CustomerType 0 returns every type.
                    var query = db.CustomersProspectives.AsQueryable();
                    
                    // 客户名称查询
                    if (!string.IsNullOrEmpty(req.CustomerName))
                    {
                        // A substring match, so "an" selects any name containing those letters
                        // anywhere.
                        query = query.Where(x => x.CustomerName.Contains(req.CustomerName));
                    }
                    
                    // 客户类型查询
                    if (req.CustomerType > 0)
                    {
                        // CustomerType is a byte, so only values 1 to 255 narrow the query.
                        query = query.Where(x => x.CustomerType == req.CustomerType);
                    }

                      // 查询总数
                    var totalCount = query.Count();
                    
                    // 分页查询
                    var customerCollection =query
                        .OrderBy(x => x.CustomerName)
                        .Skip((req.PageIndex - 1) * req.PageSize)
                        .Take(req.PageSize)
                        .ToList();
                    // The page was taken above from the name-ordered, filtered rows starting at
                    // (PageIndex - 1) * PageSize; page 3 of size 10 skips 30 and takes up to 10.
                    // totalCount was counted on the same filtered query before paging. This
                    // mapping runs in memory after ToList, and GetCustomerTypeName makes one
                    // dictionary query per row on the still-open context.
                    var customerList = customerCollection.Select(c => new CustomersProspectiveInfo
                    {
                        ID = c.ID,
                        CustomerName = c.CustomerName,
                        Mobile = c.Mobile,
                        CustomerType = GetCustomerTypeName(db, c.CustomerType, language),
                        WorkingType = c.WorkingType,
                        OperatorId = c.OperatorId,
                        OperatorName = c.OperatorName

                    }).ToList();


                    // TotalCount covers all filtered rows, not only this page, so 45 matches at
                    // size 10 let a caller show 5 pages.
                    response.CustomerList = customerList;
                    response.TotalCount = totalCount;
                    // The requested paging values are echoed back as given, even when the page
                    // lies past the last row and CustomerList is empty.
                    response.PageIndex = req.PageIndex;
                    response.PageSize = req.PageSize;
                }
                
                return response;
            }
            catch (Exception ex)
            {
                // Logged at Info level only; the new 500.255.1 exception carries the original
                // message text but not the original exception object.
                Mellatec.Trace.ServerSide.Instance.Info($"获取潜在客户列表异常：{ex.Message}");
                throw new Mellatec.MellatecException("500.255.1", $"获取潜在客户列表失败：{ex.Message}");
            }
        }

        /// <summary>
        /// 根据客户类型值获取类型名称
        /// </summary>
        /// <param name="db">数据库上下文</param>
        /// <param name="customerTypeValue">客户类型值</param>
        /// <param name="language">语言类型</param>
        /// <returns>客户类型名称</returns>
        private string GetCustomerTypeName(ErpEntities db, byte customerTypeValue, string language)
        {
            try
            {
                // Looks up the Base_Dictionary row with Type 218 whose DataIndex equals the stored
                // value; if several match, FirstOrDefault takes the first.
                var customerType = db.Base_Dictionary
                    .FirstOrDefault(d => d.Type == 218 && d.DataIndex == customerTypeValue);
                
                if (customerType == null)
                {
                    // With no dictionary row the raw number is shown, so type 7 becomes "7".
                    return customerTypeValue.ToString();
                }

                // 根据语言返回对应的名称
                switch (language?.ToUpper())
                {
                    // The code is upper-cased before matching, so "en" and "EN" both pick EnName.
                    // A null or unrecognized language takes the default branch and gets CnName.
                    // Each branch falls back to the number when its name column is null.
                    case "EN":
                        return customerType.EnName ?? customerTypeValue.ToString();
                    case "CN":
                        return customerType.CnName ?? customerTypeValue.ToString();
                    case "VN":
                        return customerType.VNName ?? customerTypeValue.ToString();
                    case "TH":
                        return customerType.THName ?? customerTypeValue.ToString();
                    case "ID":
                        return customerType.IDName ?? customerTypeValue.ToString();
                    case "KH":
                        return customerType.KHName ?? customerTypeValue.ToString();
                    default:
                        return customerType.CnName ?? customerTypeValue.ToString();
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed, so one bad lookup leaves its row showing
                // the number instead of failing the whole list.
                Mellatec.Trace.ServerSide.Instance.Info($"获取客户类型名称异常：{ex.Message}");
                return customerTypeValue.ToString();
            }
        }

        /// <summary>
        /// 创建潜在客户
        /// </summary>
        /// <param name="req">请求参数</param>
        /// <param name="operatorId">操作人ID</param>
        /// <param name="operatorName">操作人名称</param>
        /// <param name="language">语言类型</param>
        /// <returns>创建潜在客户响应</returns>
        public CustomersProspectiveCreateResponse CreateCustomersProspective(CustomersProspectiveCreateRequest req, long operatorId, string operatorName, string language)
        {
            try
            {
                // Success and ID stay at their defaults unless SaveChanges reports written rows;
                // every failure leaves through an exception, never through Success = false.
                var response = new CustomersProspectiveCreateResponse();
                
                // 生成客户ID
                var customerId = Guid.NewGuid();
                
                using (var db = new ErpEntities())
                {
                    // The GUID is generated before saving so it can be returned in the response.
                    // In C#'s default unchecked context, the (int) cast on operatorId wraps any id
                    // above int.MaxValue.
                    var customer = new CustomersProspective
                    {
                        ID = customerId,
                        CustomerName = req.CustomerName,
                        Mobile = req.Mobile,
                        CustomerType = req.CustomerType,
                        WorkingType=req.WorkingType,
                        OperatorId = (int)operatorId,
                        OperatorName = operatorName
                    };

                    db.CustomersProspectives.AddObject(customer);
                    // SaveChanges returns the number of entries written; a count of zero is
                    // treated as failure.
                    var result = db.SaveChanges();
                    
                    if (result > 0)
                    {
                        response.ID = customerId;
                        response.Success = true;
                        response.Message = "创建成功";
                    }
                    else
                    {
                        // Caught by the general handler below and rethrown as 500.255.2, so
                        // callers see that code instead of this one.
                        throw new Mellatec.MellatecException("500.255.9", "创建失败");
                    }
                }
                
                return response;
            }
            catch (Exception ex)
            {
                Mellatec.Trace.ServerSide.Instance.Info($"创建潜在客户异常：{ex.Message}");
                // As in the list call, only the message text of the original failure reaches the
                // caller.
                throw new Mellatec.MellatecException("500.255.2", $"创建潜在客户失败：{ex.Message}");
            }
        }

        /// <summary>
        /// 修改潜在客户
        /// </summary>
        /// <param name="req">请求参数</param>
        /// <param name="language">语言类型</param>
        /// <returns>修改潜在客户响应</returns>
        public CustomersProspectiveUpdateResponse UpdateCustomersProspective(CustomersProspectiveUpdateRequest req, string language)
        {
            try
            {
                var response = new CustomersProspectiveUpdateResponse();
                
                using (var db = new ErpEntities())
                {
                    // Loads the entity into the context so the property assignments below are
                    // tracked and written by SaveChanges.
                    var customer = db.CustomersProspectives.FirstOrDefault(x => x.ID == req.ID);
                    if (customer == null)
                    {
                        // The not-found error passes the outer catch with its own code.
                        throw new Mellatec.MellatecException("404.255.6", "要更新的客户不存在");
                    }

                    // All four editable fields are overwritten from the request, so a null name,
                    // mobile or working type clears the stored value. OperatorId and OperatorName
                    // keep the values set at creation.
                    customer.CustomerName = req.CustomerName;
                    customer.Mobile = req.Mobile;
                    customer.CustomerType = req.CustomerType;
                    customer.WorkingType=req.WorkingType;

                    var result = db.SaveChanges();
                    
                    if (result > 0)
                    {
                        response.Success = true;
                        response.Message = "更新成功";
                    }
                    else
                    {
                        // Rewrapped by the general handler as 500.255.3, because only 404.255.6
                        // passes the filtered catch.
                        throw new Mellatec.MellatecException("500.255.7", "更新失败");
                    }
                }
                
                return response;
            }
            catch (Mellatec.MellatecException ex) when (ex.ErrorCode == "404.255.6")
            {
                throw;
            }
            catch (Exception ex)
            {
                // This handler logs at Error level with the full exception, while the list, create
                // and delete handlers log only the message at Info.
                Mellatec.Trace.ServerSide.Instance.Error($"更新潜在客户异常",ex);
                throw new Mellatec.MellatecException("500.255.3", $"更新潜在客户失败：{ex.Message}");
            }
        }

        /// <summary>
        /// 删除潜在客户
        /// </summary>
        /// <param name="id">客户ID</param>
        /// <param name="language">语言类型</param>
        /// <returns>删除潜在客户响应</returns>
        public CustomersProspectiveDeleteResponse DeleteCustomersProspective(Guid id, string language)
        {
            try
            {
                var response = new CustomersProspectiveDeleteResponse();
                
                using (var db = new ErpEntities())
                {
                    // DeleteObject works on an entity attached to this context, so the row is
                    // loaded before it is removed.
                    var customer = db.CustomersProspectives.FirstOrDefault(x => x.ID == id);
                    if (customer == null)
                    {
                        // The not-found error passes the outer catch with its own code.
                        throw new Mellatec.MellatecException("404.255.8", "要删除的客户不存在");
                    }

                    db.CustomersProspectives.DeleteObject(customer);
                    var result = db.SaveChanges();
                    
                    if (result > 0)
                    {
                        response.Success = true;
                        response.Message = "删除成功";
                    }
                    else
                    {
                        // Rewrapped by the general handler as 500.255.4, because only 404.255.8
                        // passes the filtered catch.
                        throw new Mellatec.MellatecException("500.255.5", "删除失败");
                    }
                }
                
                return response;
            }
            catch (Mellatec.MellatecException ex) when (ex.ErrorCode == "404.255.8")
            {
                throw;
            }
            catch (Exception ex)
            {
                // Only the message text of the original failure reaches the caller inside the
                // 500.255.4 exception.
                Mellatec.Trace.ServerSide.Instance.Info($"删除潜在客户异常：{ex.Message}");
                throw new Mellatec.MellatecException("500.255.4", $"删除潜在客户失败：{ex.Message}");
            }
        }
    }

    #region 潜在客户相关数据结构

    /// <summary>
    /// 潜在客户信息
    /// </summary>
    [Serializable]
    [DataContract]
    public class CustomersProspectiveInfo
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        [DataMember]
        public Guid ID { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        [DataMember]
        public string CustomerName { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        [DataMember]
        public string Mobile { get; set; }

        /// <summary>
        /// 客户类型：多语言
        /// </summary>
        [DataMember]
        public string CustomerType { get; set; }
        /// <summary>
        /// Copied as stored, unlike CustomerType, which GetCustomerTypeName replaces with a
        /// language-dependent name.
        /// </summary>
        [DataMember]
        public string WorkingType { get; set; }
        /// <summary>
        /// 操作人ID
        /// </summary>
        [DataMember]
        public int? OperatorId { get; set; }

        /// <summary>
        /// 操作人名称
        /// </summary>
        [DataMember]
        public string OperatorName { get; set; }
    }

    /// <summary>
    /// 获取潜在客户列表请求
    /// </summary>
    [Serializable]
    [DataContract]
    public class CustomersProspectiveListRequest : MellatecRequest
    {
        /// <summary>
        /// 客户名称
        /// </summary>
        [DataMember]
        public string CustomerName { get; set; }

        /// <summary>
        /// 客户类型
        /// </summary>
        [DataMember]
        public byte CustomerType { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        [DataMember]
        public int PageIndex { get; set; } = 1;

        /// <summary>
        /// 每页大小
        /// </summary>
        [DataMember]
        public int PageSize { get; set; } = 10;

        /// <summary>
        /// PageIndex and PageSize default to 1 and 10 when the caller leaves them unset. A
        /// PageIndex of 0 makes the list query Skip(-PageSize). Each of the four request classes
        /// sets this same ApiName value.
        /// </summary>
        public CustomersProspectiveListRequest()
        {
            this.ApiName = "api/CustomersProspective";
        }
    }

    /// <summary>
    /// 获取潜在客户列表响应
    /// </summary>
    [Serializable]
    [DataContract]
    public class CustomersProspectiveListResponse : Mellatec.MellatecResponse
    {
        /// <summary>
        /// 客户列表
        /// </summary>
        [DataMember]
        public List<CustomersProspectiveInfo> CustomerList { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        [DataMember]
        public int TotalCount { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        [DataMember]
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页大小
        /// </summary>
        [DataMember]
        public int PageSize { get; set; }
    }

    /// <summary>
    /// 创建潜在客户请求
    /// </summary>
    [Serializable]
    [DataContract]
    public class CustomersProspectiveCreateRequest : MellatecRequest
    {
        /// <summary>
        /// 客户名称
        /// </summary>
        [DataMember]
        public string CustomerName { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        [DataMember]
        public string Mobile { get; set; }

        /// <summary>
        /// 客户类型
        /// </summary>
        [DataMember]
        public byte CustomerType { get; set; }
        /// <summary>
        /// 工作类型
        /// </summary>
        [DataMember]
        public string WorkingType { get; set; }

        /// <summary>
        /// CustomerType here is the raw byte stored on the row, not a localized name.
        /// </summary>
        public CustomersProspectiveCreateRequest()
        {
            this.ApiName = "api/CustomersProspective";
        }
    }

    /// <summary>
    /// 创建潜在客户响应
    /// </summary>
    [Serializable]
    [DataContract]
    public class CustomersProspectiveCreateResponse : Mellatec.MellatecResponse
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        [DataMember]
        public Guid ID { get; set; }

        /// <summary>
        /// 操作结果
        /// </summary>
        [DataMember]
        public bool Success { get; set; }
    }

    /// <summary>
    /// 修改潜在客户请求
    /// </summary>
    [Serializable]
    [DataContract]
    public class CustomersProspectiveUpdateRequest : MellatecRequest
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        [DataMember]
        public Guid ID { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        [DataMember]
        public string CustomerName { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        [DataMember]
        public string Mobile { get; set; }

        /// <summary>
        /// 客户类型
        /// </summary>
        [DataMember]
        public byte CustomerType { get; set; }
        /// <summary>
        /// 工作类型
        /// </summary>
        [DataMember]
        public string WorkingType { get; set; }

        /// <summary>
        /// ID picks the row to change; the remaining fields replace the stored values.
        /// </summary>
        public CustomersProspectiveUpdateRequest()
        {
            this.ApiName = "api/CustomersProspective";
        }
    }

    /// <summary>
    /// 修改潜在客户响应
    /// </summary>
    [Serializable]
    [DataContract]
    public class CustomersProspectiveUpdateResponse : Mellatec.MellatecResponse
    {
        /// <summary>
        /// 操作结果
        /// </summary>
        [DataMember]
        public bool Success { get; set; }
    }

    /// <summary>
    /// 删除潜在客户请求
    /// </summary>
    [Serializable]
    [DataContract]
    public class CustomersProspectiveDeleteRequest : MellatecRequest
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        [DataMember]
        public Guid PCID { get; set; }

        /// <summary>
        /// The customer id travels here as PCID, while DeleteCustomersProspective takes it as a
        /// plain Guid parameter.
        /// </summary>
        public CustomersProspectiveDeleteRequest()
        {
            this.ApiName = "api/CustomersProspective";
        }
    }

    /// <summary>
    /// 删除潜在客户响应
    /// </summary>
    [Serializable]
    [DataContract]
    public class CustomersProspectiveDeleteResponse : Mellatec.MellatecResponse
    {
        /// <summary>
        /// 操作结果
        /// </summary>
        [DataMember]
        public bool Success { get; set; }
    }



    #endregion
}
