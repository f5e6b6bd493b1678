/*
 * A tile container for quest log view models that passes the address and model unchanged to its
 * generic base.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.QuestLog.Model;

namespace Sydenor.Backend.QuestLog.Content.Container
{
    public class QuestLogTileContainer : TileContainer<QuestLogViewModel>
    {
        public QuestLogTileContainer(IAddressable address, QuestLogViewModel vm) : base(address, vm)
        {
        }
    }
}
