/*
 * Location shape option with an int Id and Name, EnumName and Image strings; DtoLocationDetail
 * refers to it through ShapeType.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    [Serializable]
    public class DtoLocationShapeType : DtoBase
    {
        public DtoLocationShapeType()
        {
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public string EnumName { get; set; }
        public string Image { get; set; }
    }
}
