/*
 * Carries the text content of a feed post comment.
 */
namespace SoldeTia.Bff.Model.Requests;

public class PostGroupFeedPostCommentRequestBody
{
  public string Content { get; set; }
}
