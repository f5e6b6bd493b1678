/*
 * Carries the numeric id of the term being confirmed.
 */
namespace SoldeTia.Bff.Model.Requests;

public class ConfirmConsentRequestBody
{
  public int TermId { get; set; }
}
