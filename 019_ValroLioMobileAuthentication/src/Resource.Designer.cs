namespace ValroLio.Mobile.Authentication
{
    public class Resource : global::_Microsoft.Android.Resource.Designer.Resource
    {
    }
}
