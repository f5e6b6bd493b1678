using System;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.TrainingPlan;

[Serializable]
public class TrainingPlanButtonsViewModelContractData : IContentViewModelContractData
{
  /// <summary>
  /// Training plan Id
  /// </summary>
  public int Id { get; set; }

  /// <summary>
  /// Training plan state
  /// </summary>
  public TrainingPlanState State { get; set; }
  
  /// <summary>
  /// Should the FTP test promo be shown
  /// </summary>
  public bool ShouldShowFtpPromo { get; set; }
  
  /// <summary>
  /// Next training unit
  /// </summary>
  public TrainingPlanUnitContractData NextUnit { get; set; }
}
