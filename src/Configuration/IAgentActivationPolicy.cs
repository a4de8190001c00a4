/*
 * A tenant's policy name and value, as GetAgentActivationPolicies returns them.
 */
namespace LandeRen.Foundation.Configuration
{
    public interface IAgentActivationPolicy
    {
        string tenantId { get; set; }
        string policyName { get; set; }
        string policyValue { get; set; }
    }
}
