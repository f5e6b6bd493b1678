/*
 * Wraps a single message board entry. Exactly one of UserMessage and SystemMessage is set, chosen
 * by the entry type, and IsSystemMessage is derived from which one it is.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Model {
    public class GroupMessageboardEntryData {
        public string Id { get; }
        public DateTime CreatedAt { get; }

        public GroupMessageboardItemData UserMessage { get; }
        public GroupSystemMessageData SystemMessage { get; }

        public bool IsSystemMessage => SystemMessage != null;

        public GroupMessageboardEntryData(GroupMessageboardEntryContractData contractData) {
            if (contractData == null) {
                throw new ArgumentNullException(nameof(contractData));
            }

            Id = contractData.Id;
            CreatedAt = contractData.CreatedAt;

            // The when guards send a matching type with a null payload to the default arm. That
            // arm throws ArgumentException, as does any unknown type, so callers must filter
            // entries beforehand, as GroupMessageboardEntriesData does.
            switch (contractData.Type) {
                case GroupMessageboardEntryType.UserMessage when contractData.UserMessage != null:
                    UserMessage = new GroupMessageboardItemData(contractData.UserMessage);
                    return;
                case GroupMessageboardEntryType.SystemMessage when contractData.SystemMessage != null:
                    SystemMessage = new GroupSystemMessageData(contractData.SystemMessage);
                    return;
                default:
                    throw new ArgumentException(
                        $"Messageboard entry {contractData.Id} of type {contractData.Type} has no matching message.",
                        nameof(contractData));
            }
        }
    }
}
