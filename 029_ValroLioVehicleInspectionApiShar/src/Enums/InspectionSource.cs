/*
 * Web is 0 and Mobile is 1, so an unset source reads as Web.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Enums;

public enum InspectionSource
{
    Web,
    Mobile
};
