/*
 * One mobile app menu entry; new instances start active with Order 1 unless these are set.
 */
namespace ValroLio.Authentication.Api.Shared.Dto;

public record MobileAppMenuItemDto
{
    public string? DisplayName { get; set; }

    public string? Name { get; set; }

    public string? Icon { get; set; }

    public bool IsActive { get; set; } = true;

    public int Order { get; set; } = 1;

    public string? Scheme { get; set; }
}
