/*
 * Adds a currency symbol and code to the base entity's fields.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class ModelCurrencyTypeItemEntity : BasicEntity
    {
        public string CurrencySymbol { get; set; }
        public string CurrencyCode { get; set; }
    }
}
