/*
 * Report request: the subject's type and id plus a reason text.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class CreateReportRequestBody
{
  public ReportSubjectType SubjectType { get; set; }
  public string SubjectId { get; set; }
  public string Reason { get; set; }
}
