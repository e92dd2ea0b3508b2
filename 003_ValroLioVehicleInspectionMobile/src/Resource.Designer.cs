namespace ValroLio.VehicleInspection.Mobile {
	
	public class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant {
		
		public Resource() {
		}
	}
}
