namespace ValroLio.Logging.Api.Shared.Dto;

/// <summary>
/// A file attached to an existing case.
/// </summary>
public record CaseAttachmentDto
{
    public string FileName { get; set; }
    public string CaseId { get; set; }
    public byte[] Data { get; set; }

    public CaseAttachmentDto() { }

    public CaseAttachmentDto(string fileName, string caseId, byte[] data)
    {
        FileName = fileName;
        CaseId = caseId;
        Data = data;
    }
}
