/*
 * Pairs a typed payload with its response headers as name-value strings.
 */
using System.Collections.Generic;

namespace SoldeTia.Bff.Model.Requests;

public class ResponseWithHeadersWrapper<T>
{
  public T Data { get; set; }
  public Dictionary<string, string> Headers { get; set; }
}
