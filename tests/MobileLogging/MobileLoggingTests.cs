/*
 * Exercises the mobile logging services through a MobileLoggingHost, which resolves services with
 * Get, exposes a local Server that scripts replies and records each request's line, body and
 * headers, and waits for text in the log file. Each test makes its own host, scripts the server
 * replies, loads config, writes a log line and then calls one service. The assertions check the
 * request order and bodies the service produced.
 */
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Logging.Models;
using ValroLio.Mobile.Logging.Services.S3;
using ValroLio.Mobile.Logging.Services.SalesForce;
using ValroLio.Mobile.Logging.Services.Zendesk;
using Xunit;

namespace Tests.MobileLogging;

/// <summary>
/// Tests in one xUnit collection run one after another, so these tests never share the host's log
/// file or server at the same time.
/// </summary>
[Collection("MobileLogging")]
public class MobileLoggingTests
{
    /// <summary>
    /// The bytes 1, 2, 3 encode in base64 as "AQID", which is the value the attachment assertions
    /// look for.
    /// </summary>
    private static readonly List<AttachmentModel> Photo = [new("photo.jpg", [1, 2, 3])];

    /// <summary>
    /// Throwing from a named method gives the error test a real stack frame, asserted below as "at
    /// void ...Fail()".
    /// </summary>
    private static void Fail() => throw new InvalidOperationException("disk full");

    /// <summary>
    /// Logs a templated line with Id 7 and returns only once its rendered text "Inspection 7 saved"
    /// is in the log file, so the file has content before a test zips or uploads logs.
    /// </summary>
    private static async Task WriteLog(MobileLoggingHost host)
    {
        host.Get<ILogger<MobileLoggingTests>>().LogInformation("Inspection {Id} saved", 7);
        await host.LogFileContaining("Inspection 7 saved");
    }

    [Fact]
    public async Task EventsGoToTheLogFileWithHeaderSourceAndDemystifiedTrace()
    {
        using var host = new MobileLoggingHost();
        var log = host.Get<ILogger<MobileLoggingTests>>();
        // This message must not reach the file (see the last assertion), so Debug sits below the
        // file's minimum level.
        log.LogDebug("debug only");
        try { Fail(); } catch (Exception e) { log.LogError(e, "Saving {Id} failed", 42); }

        // The test waits for the exception's message, which is written last, so the whole event is
        // in the text before the assertions run.
        var text = await host.LogFileContaining("disk full");

        // The file's first line is a device information header logged under the
        // ValroLio.Mobile.Core.Extensions category, ahead of the test's own events.
        Assert.Contains("[INF] [ValroLio.Mobile.Core.Extensions] Device information:", text.Split('\n')[0]);
        Assert.Contains("Version: 3.1 | Build: 310", text);
        Assert.Contains("[ERR] [Tests.MobileLogging.MobileLoggingTests] Saving 42 failed", text);
        Assert.Contains("at void Tests.MobileLogging.MobileLoggingTests.Fail()", text);
        Assert.DoesNotContain("debug only", text);
    }

    [Fact]
    public async Task FatalEventIsBufferedUntilTheLoggingApiIsKnownThenPostedToAppLogs()
    {
        using var host = new MobileLoggingHost();
        host.Server.Reply("POST /applogs/log", "");
        var log = host.Get<ILogger<MobileLoggingTests>>();
        // Only the critical event is posted below, so a plain error stays out of the app log
        // batch.
        log.LogError("only an error");
        log.LogCritical(new Exception("outer", new Exception("inner")), "Engine stopped");
        await Task.Delay(2500); // one send attempt fails: no logging API URL yet

        // The logging API URL comes with the config, so the buffered fatal event can be sent only
        // after this.
        await host.LoadConfigAsync();
        var post = await MobileLoggingHost.WaitFor(() => host.Server.Requests.FirstOrDefault(r => r.Line == "POST /applogs/log"), r => r != null);

        // The body is a JSON string whose content is the batch, so it is deserialized to a string
        // before searching.
        var batch = System.Text.Json.JsonSerializer.Deserialize<string>(post.Body);
        Assert.Contains("\"@l\":\"Exception\",\"@m\":\"EXCEPTION! outer", batch);
        Assert.Contains("EXCEPTION! inner", batch);
        Assert.Contains("\"@a\":\"Vehicle Check\"", batch);
        Assert.DoesNotContain("only an error", batch);
    }

    [Fact]
    public async Task ZendeskTicketCarriesTheTokensOfTheLogZipAndTheAttachments()
    {
        using var host = new MobileLoggingHost();
        host.Server.Reply("POST /zendesk/attachment", """{"Token":"tok"}""").Reply("POST /zendesk/", "\"88\"");
        await host.LoadConfigAsync();
        await WriteLog(host);

        var id = await host.Get<IZendeskLoggingService>().CreateTicketWithAttachmentsAsync("9", "Acme", "42", "Ann", "Lee", "ann@x.example", "Screen froze", Photo);

        Assert.Equal("88", id);
        // The log zip is uploaded first, then the photo, and the ticket is created last with both
        // tokens.
        Assert.Equal(["POST /zendesk/attachment", "POST /zendesk/attachment", "POST /zendesk/"], host.Server.Lines);
        var r = host.Server.Requests.ToArray();
        Assert.Contains("\"FileName\":\"Logs-", r[0].Body);
        Assert.Contains("\"FileName\":\"photo.jpg\",\"Base64Data\":\"AQID\"", r[1].Body);
        Assert.Contains("\"AttachmentTokens\":[\"tok\",\"tok\"]", r[2].Body);
        // The escaped newline shows the description followed on the next line by "Organisation Id:
        // 9".
        Assert.Contains("Screen froze\\nOrganisation Id: 9", r[2].Body);
        Assert.Contains("\"ExternalId\":\"42\"", r[2].Body);
    }

    [Fact]
    public async Task ZendeskTicketIsStillCreatedWhenAttachmentUploadsFail()
    {
        using var host = new MobileLoggingHost();
        // Both uploads get status 400, yet the ticket is still posted, with an empty token list.
        host.Server.Reply("POST /zendesk/attachment", "", 400).Reply("POST /zendesk/", "\"89\"");
        await host.LoadConfigAsync();
        await WriteLog(host);

        Assert.Equal("89", await host.Get<IZendeskLoggingService>().CreateTicketWithAttachmentsAsync("9", "Acme", "42", "Ann", "Lee", "a@x.example", "m", Photo));
        Assert.Contains("\"AttachmentTokens\":[]", host.Server.Requests.Last().Body);
    }

    [Fact]
    public async Task SalesForceCaseGetsTheLogZipThenTheAttachments()
    {
        using var host = new MobileLoggingHost();
        // The case is created first because each attachment request carries its CaseId, here
        // "500-1".
        host.Server.Reply("POST /salesforce/case", "\"500-1\"").Reply("POST /salesforce/attachment", "\"00P-1\"");
        await host.LoadConfigAsync();
        await WriteLog(host);

        var id = await host.Get<ISalesForceLoggingService>().CreateCaseWithAttachmentsAsync("9", "Acme", "42", "Ann", "Lee", "ann@x.example", "Screen froze", Photo);

        Assert.Equal("500-1", id);
        Assert.Equal(["POST /salesforce/case", "POST /salesforce/attachment", "POST /salesforce/attachment"], host.Server.Lines);
        var r = host.Server.Requests.ToArray();
        Assert.Contains("\"Subject\":\"Vehicle Check driver support submission\"", r[0].Body);
        Assert.Contains("\"SuppliedName\":\"Ann Lee\"", r[0].Body);
        Assert.Contains("\"CaseId\":\"500-1\"", r[1].Body);
        Assert.Contains("\"FileName\":\"Logs-", r[1].Body);
        Assert.Contains("\"FileName\":\"photo.jpg\",\"CaseId\":\"500-1\",\"Data\":\"AQID\"", r[2].Body);
        // The zip made for the case is deleted once it has been sent.
        Assert.False(File.Exists(Path.Combine(host.Root, "Logs.zip")));
    }

    [Fact]
    public async Task S3UploadPutsTheDatabaseAndTheZippedLogsWithTemporaryCredentials()
    {
        using var host = new MobileLoggingHost();
        // Points the AWS SDK's S3 endpoint at the local server, so the PUTs below arrive there
        // with the bucket name in the path.
        Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", host.Server.Url);
        host.Server.Reply("GET /securitytoken/credentials", """{"AccessKeyId":"ASIA1","SecretAccessKey":"s","SessionToken":"t","S3Region":"eu-west-1","S3BucketName":"app-logs"}""")
            .Reply("PUT /app-logs/Vehicle%20Check/Logs.zip", "").Reply("PUT /app-logs/Vehicle%20Check/Logs_db.litedb", "");
        await host.LoadConfigAsync();
        await WriteLog(host);
        // A .litedb file in the root is picked up and uploaded as Logs_db.litedb, ahead of the
        // zip.
        File.WriteAllText(Path.Combine(host.Root, "app.litedb"), "db");
        var s3 = host.Get<IS3LoggingService>();

        var credentials = await s3.GetTempCredentials();
        var zip = s3.CreateZipArchive(s3.GetLogFiles(), "Logs.zip");
        var key = await s3.UploadLogFiles(credentials, zip);

        Assert.Equal("Vehicle Check/Logs.zip", key);
        Assert.Equal(["GET /securitytoken/credentials", "PUT /app-logs/Vehicle%20Check/Logs_db.litedb", "PUT /app-logs/Vehicle%20Check/Logs.zip"], host.Server.Lines);
        Assert.Contains("Authorization", host.Server.Requests.Last().Headers.AllKeys);
        Assert.False(File.Exists(zip));

        // Without credentials no key is produced and an empty string is returned.
        Assert.Equal("", await s3.UploadLogFiles(null, zip));
    }
}
