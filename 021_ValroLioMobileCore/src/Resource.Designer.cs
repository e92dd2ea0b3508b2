namespace ValroLio.Mobile.Core {

    public class Resource : _Microsoft.Android.Resource.Designer.Resource {
	}
}
