/*
 * Plain settable ITenantModel carrying the tenant's ID, name and subdomain.
 */
namespace LandeRen.Foundation.Common.UserMgnt.DTO
{
    public class TenantModel : ITenantModel
    {
        public string TenantID { get; set; }
        public string TenantName { get; set; }
        public string SubDomainName { get; set; }
    }
}
