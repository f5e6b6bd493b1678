/*
 * Turns a list of quest contracts into the quest log tile container for QuestLogTileContent. The
 * address is passed to both the container and its view model.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.QuestLog.Content.Container;
using Sydenor.Backend.QuestLog.Model;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class QuestLogContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.QuestLogTileContent;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            IAddressable address = dataContainer.ExtractAddress();
            switch (dataContainer.Data)
            {
                // The pattern matches List<QuestContractData> or a subclass of it. An array or any
                // other collection of quests falls through to the exception.
                case System.Collections.Generic.List<QuestContractData> contractData:
                    return new QuestLogTileContainer(address, new QuestLogViewModel(contractData, address));
            }

            throw new System.ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
        }
    }
}
