/*
 * Contract for turning an object into its data representation of type T.
 */
namespace Sydenor.Backend.Storage
{
    public interface IDataSerializable<T>
    {
        T ToData();
    }
}
