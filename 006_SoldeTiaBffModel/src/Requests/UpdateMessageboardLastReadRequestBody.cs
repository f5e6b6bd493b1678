/*
 * Names the message id last read.
 */
namespace SoldeTia.Bff.Model.Requests;

public class UpdateMessageboardLastReadRequestBody
{
  public string MessageId { get; set; }
}
