/*
 * Describes one Web API instance by Ip, Port, Url and Environment; Port defaults to 0 and the
 * strings default to null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Utilities
{
    [Serializable]
    public class DtoWebApiInstance : DtoBase
    {
        public string Ip { set; get; }

        public int Port { set; get; }

        public string Url { set; get; }
        public string Environment { set; get; }

        public DtoWebApiInstance()
        {

        }
    }
}
