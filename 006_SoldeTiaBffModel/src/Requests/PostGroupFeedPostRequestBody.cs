/*
 * Carries the text content of a group feed post.
 */
namespace SoldeTia.Bff.Model.Requests;

public class PostGroupFeedPostRequestBody
{
  public string Content { get; set; }
}
