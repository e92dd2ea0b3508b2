/*
 * Holds an attachment's file name, bytes and optional case id, and reports a rounded size.
 */
namespace ValroLio.Mobile.Logging.Models;

public record AttachmentModel(string FileName, byte[] Data, string? CaseId = null) 
{
	public string Size
	{
		get
		{
			// Exactly 1,000,000 bytes fails this test and shows as "1000KB".
			if (Data.Length > 1000000)
			{
				// Math.Round rounds halves to even, so 2,500,000 bytes gives "2MB".
				return $"{Math.Round(Data.Length / 1e6)}MB";
			}
			return $"{Math.Round(Data.Length / 1000d)}KB";
		}
	}
}
