/*
 * Holds a path and named parameters, and ToString joins them into one address string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoldeTia.Bff.Model.Content;

[Serializable]
public class ContentAddress
{
  public string Path { get; set; }
  public Dictionary<string, string> Parameters { get; set; }

  public override string ToString()
  {
    // Null or empty Parameters add nothing; {a:"1",b:"2"} gives ?parameters[a]=1&parameters[b]=2.
    string queryString = Parameters?.Count > 0 
      ? "?" + string.Join("&", Parameters.Select(kv => $"parameters[{kv.Key}]={kv.Value}")) 
      : string.Empty;

    return Path + queryString;
  }
}
