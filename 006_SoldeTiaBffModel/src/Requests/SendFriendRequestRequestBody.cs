/*
 * Names the friend request recipient by Firebase uid.
 */
namespace SoldeTia.Bff.Model.Requests
{
  public class SendFriendRequestRequestBody
  {
    public string ToFirebaseUid { get; set; }
  }
}
