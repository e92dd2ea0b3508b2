namespace ValroLio.Logging.Api.Shared.Dto;

/// <summary>
/// Temporary credentials and target bucket for uploading logs to S3.
/// </summary>
public record TempCredentialsDto
{
    public string AccessKeyId { get; set; }
    public string SecretAccessKey { get; set; }
    public string SessionToken { get; set; }
    public string S3Region { get; set; }
    public string S3BucketName { get; set; }
}
