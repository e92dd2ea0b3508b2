/*
 * Pairs a service name with its URL.
 */
namespace ValroLio.Config.Models;

public class ServiceDefinitions
{
    public string Name { get; set; }
    public string Url { get; set; }
}
