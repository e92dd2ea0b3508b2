/*
 * Kinds chosen for labels and badges; StatusBadge maps StatusBadgeType to theme colours.
 */
namespace ValroLio.Mobile.Controls.Labels.Enums;

public enum AlertType { Pending, Error, Info, Warning }

public enum ArrowType { None, Up, Down, Left, Right }

public enum StatusBadgeType { Critical, Warning, Success }
