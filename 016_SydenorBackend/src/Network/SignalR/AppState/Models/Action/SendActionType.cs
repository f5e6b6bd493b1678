/*
 * Lists the action kinds that can be sent; the type is serialized through CamelCaseEnumConverter.
 */
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Action
{
    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum SendActionType
    {
        FlashMessage
    }
}
