// Stands in for the logging API: app logs appended, SalesForce cases and attachments, temporary S3 credentials for
// the log bucket, and Zendesk tickets with their attachments.
using System.Text.Json;
using ValroLio.Logging.Api.Shared.Dto;

namespace Servers;

public static class LoggingApi
{
    public static void MapLoggingApi(this WebApplication app, Store store)
    {
        var g = store.Gate;

        // The app posts a JSON string holding the batch text, or log entry objects; each post is kept as text.
        app.MapPost("applogs/log", (JsonElement body) =>
        {
            lock (g) store.Logs.Add(body.ValueKind == JsonValueKind.String ? body.GetString()! : body.GetRawText());
            return Results.Ok();
        });
        app.MapGet("applogs/log", () => { lock (g) return store.Logs.ToList(); });

        app.MapPost("salesforce/case", (CaseDto dto) =>
        {
            var id = $"500{store.NextId()}";
            lock (g) store.Cases.Add(new CaseRecord(id, dto, []));
            return Results.Json(id);
        });
        app.MapGet("salesforce/case", () => { lock (g) return store.Cases.ToList(); });
        app.MapPost("salesforce/attachment", (CaseAttachmentDto dto) =>
        {
            lock (g)
            {
                var c = store.Cases.FirstOrDefault(x => x.Id == dto.CaseId);
                if (c is null) return Results.NotFound();
                store.Objects[$"{Store.CaseBucket}/{c.Id}/{Path.GetFileName(dto.FileName)}"] = dto.Data ?? [];
                c.Attachments.Add(dto.FileName);
                return Results.Json($"00P{store.NextId()}");
            }
        });

        app.MapGet("securitytoken/credentials", () => new TempCredentialsDto
        {
            AccessKeyId = $"ASIA{Guid.NewGuid():N}"[..20].ToUpperInvariant(), SecretAccessKey = Convert.ToBase64String(Guid.NewGuid().ToByteArray()),
            SessionToken = Convert.ToBase64String(Guid.NewGuid().ToByteArray()), S3Region = store.Data.S3.Region, S3BucketName = store.Data.S3.BucketName
        });

        app.MapPost("zendesk", (TicketGetDto ticket) =>
        {
            lock (g)
            {
                ticket.Id = store.NextId();
                store.Tickets[ticket.Id] = ticket;
                return Results.Json(ticket.Id.ToString());
            }
        });
        app.MapGet("zendesk/ticket/{ticketId:long}", (long ticketId) =>
        {
            lock (g) return store.Tickets.TryGetValue(ticketId, out var t) ? Results.Ok(t) : Results.NotFound();
        });
        app.MapPut("zendesk/ticket/{ticketId:long}", (long ticketId, TicketUpdateDto dto) =>
        {
            lock (g)
            {
                if (!store.Tickets.TryGetValue(ticketId, out var t)) return Results.NotFound();
                t.Subject = dto.Subject;
                t.Description = dto.Description;
                t.CustomFieldCollection = dto.CustomFieldCollection ?? [];
                return Results.Json(ticketId.ToString());
            }
        });
        app.MapDelete("zendesk/ticket/{ticketId:long}", (long ticketId) =>
        {
            lock (g) return store.Tickets.Remove(ticketId) ? Results.Json(ticketId.ToString()) : Results.NotFound();
        });
        // page counts from 0; pageSize 0 gives every ticket.
        app.MapGet("zendesk/externalId/{externalId:long}/page/{page:int}/pageSize/{pageSize:int}", (long externalId, int page, int pageSize) =>
        {
            lock (g)
            {
                var list = store.Tickets.Values.Where(t => t.ExternalId == externalId.ToString()).OrderBy(t => t.Id);
                return (pageSize > 0 ? list.Skip(page * pageSize).Take(pageSize) : list).ToList();
            }
        });
        app.MapPost("zendesk/attachment", (TicketAttachmentDto dto, HttpRequest r) =>
        {
            var token = Guid.NewGuid().ToString("N");
            var name = Path.GetFileName(dto.FileName);
            store.Objects[$"{Store.ZendeskBucket}/{token}/{name}"] = Convert.FromBase64String(dto.Base64Data ?? "");
            return new TicketUploadDto
            {
                Token = token, ExpiresAt = DateTime.UtcNow.AddDays(3), FileName = dto.FileName,
                ContentUrl = $"{r.Scheme}://{r.Host}/{Store.ZendeskBucket}/{token}/{Uri.EscapeDataString(name)}",
                ContentType = new Microsoft.AspNetCore.StaticFiles.FileExtensionContentTypeProvider().TryGetContentType(name, out var ct) ? ct : "application/octet-stream"
            };
        });
    }
}
