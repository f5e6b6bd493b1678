/*
 * A tile filled from a typed ITileContainer and a UnitSystem; Data returns the container it holds.
 */
using Sydenor.Backend.ContentProvider.Container;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.Common.Tiles
{
    public interface ISettableTile<TContainer> where TContainer : ITileContainer
    {
        void Set(TContainer dataContainer, UnitSystem unitSystem);
        TContainer Data { get; }
    }
}
