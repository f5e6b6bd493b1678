/*
 * Lists the answers a companion app can give to a dialog. The type is serialized through
 * CamelCaseEnumConverter.
 */
using System.Text.Json.Serialization;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction
{
    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum CompAppDialogActionType
    {
        Default,
        Cancel,
        Resume,
        Restart,
        End,
        Next,
        Save,
        Skip,
        Continue,
        Primary,
        Secondary,
        Press
    }
}
