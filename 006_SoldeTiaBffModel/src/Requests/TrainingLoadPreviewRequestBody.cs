/*
 * Pairs an FTP with a power timeseries string and pauses, each holding ElapsedTimeSecondsFromStart
 * and ElapsedTimeSeconds as fractional seconds.
 */
using System;
using System.Collections.Generic;

namespace SoldeTia.Bff.Model.Requests;

[Serializable]
public class TrainingLoadPreviewRequestBody
{
  public int Ftp { get; set; }
  public string PowerTimeseries { get; set; }
  public List<TrainingLoadPreviewPause> Pauses { get; set; }
}

[Serializable]
public class TrainingLoadPreviewPause
{
  public double ElapsedTimeSecondsFromStart { get; set; }
  public double ElapsedTimeSeconds { get; set; }
}
