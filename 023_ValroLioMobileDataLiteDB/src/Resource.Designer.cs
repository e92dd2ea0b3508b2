#pragma warning disable 1591

namespace ValroLio.Mobile.Data.LiteDB {
	
	
    public class Resource : _Microsoft.Android.Resource.Designer.Resource {
    }
}
#pragma warning restore 1591
