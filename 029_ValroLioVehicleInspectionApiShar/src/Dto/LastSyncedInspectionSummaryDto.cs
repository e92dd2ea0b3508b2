/*
 * Wraps a list of per-asset items.
 */
using System.Collections.Generic;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class LastSyncedInspectionSummaryDto
{
    public List<LastSyncedInspectionSummaryItemDto> ItemDtoList { get; set; }
}

/// <summary>
/// Pairs one AssetId with a SyncDateFilterDto holding its from and last-sync dates.
/// </summary>
public class LastSyncedInspectionSummaryItemDto
{
    public long AssetId { get; set; }

    public SyncDateFilterDto DateRange { get; set; }
}
