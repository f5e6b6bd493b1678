/*
 * Base for tile containers: the type constraint lets ViewModel expose Data as BaseTileViewModel
 * for ITileContainer, and it is null when Data is null.
 */
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.ContentProvider.Container
{
    public abstract class TileContainer<T> : BaseDataContentContainer<T>, ITileContainer where T : BaseTileViewModel
    {
        protected TileContainer(IAddressable address, T data) : base(address, data)
        {
        }

        public BaseTileViewModel ViewModel => (BaseTileViewModel)Data;
    }
}
