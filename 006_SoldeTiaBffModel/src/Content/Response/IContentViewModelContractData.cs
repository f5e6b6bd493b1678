namespace SoldeTia.Bff.Model.Content.Response;

/// <summary>
/// Marks the view models a data container can carry as its Data.
/// </summary>
public interface IContentViewModelContractData
{
}
