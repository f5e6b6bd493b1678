namespace PeldaRia.Analytics.Model;

/// <summary>
/// The signed-in user the events are about.
/// </summary>
public class SubjectSetupData
{
    public string FirebaseUid { get; set; }

    public string LanguageCode { get; set; }
}
