using ValroLio.Mobile.MainMenu.ViewModels;

namespace ValroLio.Mobile.MainMenu.Pages;

public partial class MenuPagePortrait : MenuContentPage
{
    #region Object Oriented Constructs

    #endregion

    #region Methods
    #endregion
}
