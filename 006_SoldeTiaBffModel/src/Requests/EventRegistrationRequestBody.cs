/*
 * Event registration body; the passphrase may be null.
 */
using System;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class EventRegistrationRequestBody
{
	#nullable enable
  public string? Passphrase { get; set; }
}
