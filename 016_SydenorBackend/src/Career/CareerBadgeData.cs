/*
 * Carries a career badge's id, title, two image URLs and its template under JSON names; LockedUrl
 * reads the "urlInactive" field.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Career
{
    [System.Serializable]
    public class CareerBadgeData
    {
        [JsonPropertyName("id")] 
        public string Id;
        
        [JsonPropertyName("title")] 
        public string Title;
        
        [JsonPropertyName("url")] 
        public string Url;
        
        [JsonPropertyName("urlInactive")] 
        public string LockedUrl;
        
        [JsonPropertyName("template")] 
        public TemplateBadgeData Template;
    }
}
