using ValroLio.Mobile.Core.Pages;

namespace ValroLio.Mobile.Authentication.Pages;

public partial class AccountSelectionPage : ContentPageBase
{
}
