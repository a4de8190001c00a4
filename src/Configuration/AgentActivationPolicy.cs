/*
 * Settable policy record; its property names are the JSON keys of the fixture's policies file.
 */
namespace LandeRen.Foundation.Configuration
{
    public class AgentActivationPolicy : IAgentActivationPolicy
    {
        public string tenantId { get; set; }
        public string policyName { get; set; }
        public string policyValue { get; set; }
    }
}
