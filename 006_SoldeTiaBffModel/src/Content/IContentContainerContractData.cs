namespace SoldeTia.Bff.Model.Content;

/// <summary>
/// Marks what the content endpoint returns: a composite container of further containers, or a
/// data container holding one item.
/// </summary>
public interface IContentContainerContractData
{
}
