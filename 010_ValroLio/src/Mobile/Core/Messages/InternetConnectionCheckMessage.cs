/*
 * Carries a list of URLs, and the array is stored as given, not copied.
 */
namespace ValroLio.Mobile.Core.Messages;

public class InternetConnectionCheckMessage
{
    public InternetConnectionCheckMessage(string[] urls)
    {
        Urls = urls;
    }

    public string[] Urls { get; }
}
