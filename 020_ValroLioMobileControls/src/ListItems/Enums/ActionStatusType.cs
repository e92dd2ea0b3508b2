/*
 * Which status mark a RoundedListItemModel row shows, with None for none.
 */
namespace ValroLio.Mobile.Controls.ListItems.Enums;

public enum ActionStatusType { None, Ok, Pending }
