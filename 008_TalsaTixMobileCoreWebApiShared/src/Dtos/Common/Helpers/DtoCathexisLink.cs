/*
 * Points to one video by format and URL, optionally with its index among several videos.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using Newtonsoft.Json;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers
{
    [Serializable]
    public class DtoCathexisLink : DtoBase
    {
        /// <summary>
        /// Newtonsoft.Json builds instances through this constructor, matching JSON properties to
        /// the parameters by name. It then sets VideoIndex separately when that property is
        /// present.
        /// </summary>
        [JsonConstructor]
        public DtoCathexisLink(CoreEnums.CathexisVideoFormat format, String url)
        {
            Format = format;
            Url = url;
        }

        public DtoCathexisLink(CoreEnums.CathexisVideoFormat format, String url, Int32 videoIndex)
            :this(format, url)
        {
            VideoIndex = videoIndex;
        }

        public DtoCathexisLink()
        {
        }

        #region Properties

        public Int32 VideoIndex { get; set; }
        public CoreEnums.CathexisVideoFormat Format { get; set; }
        public String Url { get; set; }
        #endregion
    }
}
