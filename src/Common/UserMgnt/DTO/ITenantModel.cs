/*
 * Tenant identity, display name and subdomain, as GetTenants yields them.
 */
namespace LandeRen.Foundation.Common.UserMgnt.DTO
{
    public interface ITenantModel
    {
        string TenantID { get; set; }
        string TenantName { get; set; }
        string SubDomainName { get; set; }
    }
}
