/*
 * Carries a comment inside step results, with an InspectionSource value telling Web from Mobile.
 */
using System;
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class CommentResultDto
{
    public long CommentId { get; set; }

    public string CommentText { get; set; }
    
    public InspectionSource Source { get; set; }
    
    public DateTime DateTimeCreated { get; set; }
}
