/*
 * Exposes the Android resource designer class under this library's namespace.
 */
using _Microsoft.Android.Resource.Designer;

namespace ValroLio.Mobile.Data;

public class Resource : _Microsoft.Android.Resource.Designer.Resource
{
    public Resource() : base()
    {
    }
}
