/*
 * Carries the text of a message board message.
 */
namespace SoldeTia.Bff.Model.Requests;

public class PostGroupMessageboardMessageRequestBody
{
  public string Content { get; set; }
}
