/*
 * Request carrying an asset id and a registration number for a uniqueness check.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Asset
{
    public sealed class DtoReqAssetCheckUniqueRegNum : DtoRequestBase
    {
        public DtoReqAssetCheckUniqueRegNum()
        {
            RegNumber = null;
            AssetId = 0;
        }

        public long AssetId { get; set; }

        public string RegNumber { get; set; }

        public override string GetParameters()
        {
            // For example, OrgId 5, AssetId 9 and RegNumber "X" give
            // "OrgId=5,AssetId=9,RegNumber=X".
            return $"{base.GetParameters()},AssetId={AssetId},RegNumber={RegNumber}";
        }
    }
}
