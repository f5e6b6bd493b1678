/*
 * Describes one avatar piece by id, category and colour.
 */
namespace SoldeTia.Bff.Model.Requests;

public class AvatarPart
{
  public string Id { get; set; }
  public string Category { get; set; }
  public string Color { get; set; }
}
