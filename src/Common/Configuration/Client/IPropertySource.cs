/*
 * Looks up one named property; the result says whether a value was found.
 */
namespace LandeRen.Foundation.Common.Configuration.Client
{
    public interface IPropertySource
    {
        bool TryGetProperty(string propertyName, out string propertyValue);
    }
}
