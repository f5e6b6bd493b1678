using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response;

[Serializable]
public class TileContextContractData
{
  /// <summary>
  /// Additional tags to be displayed on the header of the tile. 
  /// </summary>
  public List<TagContractData> Tags { get; set; }

  /// <summary>
  /// Subtitle can be used to explain special case about the item being shown
  /// - ftp test wasn't yet done - show "Do FTP test to unlock"
  /// - route was already discovered - show progress
  /// - workout has unresolved tss, show "???"
  /// </summary>
  public string Subtitle { get; set; }
}
