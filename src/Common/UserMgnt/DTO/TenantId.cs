/*
 * Wraps a tenant identifier given to GetAgentActivationPolicies to narrow its result.
 */
namespace LandeRen.Foundation.Common.UserMgnt.DTO
{
    public class TenantId
    {
        public string Value { get; set; }
    }
}
