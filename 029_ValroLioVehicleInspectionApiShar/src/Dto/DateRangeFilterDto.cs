/*
 * Start and end bounds of a date range; nothing here enforces their order.
 */
using System;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class DateRangeFilterDto
{
    public DateTime StartDateUtc { get; set; }

    public DateTime EndDateUtc { get; set; }
}
