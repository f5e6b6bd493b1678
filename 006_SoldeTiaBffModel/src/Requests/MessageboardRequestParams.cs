/*
 * Paging parameters for a message board: a cursor with after, before and limit, plus an optional
 * timestamp.
 */
using System;

namespace SoldeTia.Bff.Model.Requests;

public class MessageboardPageRequestParam
{
  public CursorRequestParam Cursor { get; set; }
  public DateTime? NewerPageOldestAt { get; set; }
}

public class CursorRequestParam
{
  public string After { get; set; }
  public string Before { get; set; }
  public int? Limit { get; set; }
}
