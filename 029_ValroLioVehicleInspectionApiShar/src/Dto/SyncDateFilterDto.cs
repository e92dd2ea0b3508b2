/*
 * Holds a from date and a last-sync date for sync filtering.
 */
using System;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class SyncDateFilterDto
{
    public DateTime FromDateUTC { get; set; }

    public DateTime LastSyncDateUTC { get; set; }
}
